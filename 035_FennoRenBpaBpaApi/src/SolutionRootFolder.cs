/*
 * Represents the top folder of a solution and adds a lock that blocks changes until a system
 * administrator unlocks it with the solution password. The solution package and its history are
 * kept in child cache entries of this folder. The package is read from the TKSS chunk as a zip
 * package; the history is deserialized from the HIST chunk, changed and written back. Unlocking
 * checks the password against the package, records the unlock in the history, and only then clears
 * the lock flag. Properties are built lazily from the package on first access.
 */
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;
using SolutionLib;
using SolutionLib.DataObjects;
using SolutionLib.Helpers;
using SolutionLib.Packages;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;

namespace FennoRen.Bpa.BpaApi
{
  internal class SolutionRootFolder : SolutionFolderBase, ISolutionRootFolder
  {
    private const string CHUNK_SOLUTION    = "TKSS";
    private const string CHUNK_TASKVARMAP  = "TVMP";
    private const string CHUNK_HISTORY     = "HIST";

    private readonly Func<SolutionPackage> _getSolutionPackage;
    private readonly Lazy<ISolutionProperties> _solutionProperties;
    private readonly Action<Action<PackageReader>> _doPackageReaderJob;
    private readonly IConfigStore _configStore;
    private readonly Func<bool> _canCallUnlock;

    /// <summary>
    /// Every new instance starts locked. Lock sets it again, and only a successful Unlock clears
    /// it.
    /// </summary>
    private bool _isLocked = true;

    public SolutionRootFolder(IRegularFolder inner,
                              SolutionSubFolderFactory solutionSubFolderFactory,
                              FolderSolutionSubFoldersFactory folderSolutionSubFoldersFactory,
                              SolutionPropertiesFactory solutionPropertiesFactory,
                              IConfigStore configStore,
                              ICurrentUserProvider currentUserProvider,
                              SolutionFolderTasksFactory solutionFolderTasksFactory,
                              TaskSetExporterFactory taskSetExporterFactory)
      : base(inner, solutionSubFolderFactory, folderSolutionSubFoldersFactory, solutionFolderTasksFactory, null, taskSetExporterFactory)
    {
      // Evaluated on every call, so it reflects whoever the current user is at that moment.
      _canCallUnlock = () =>
      {
        IUser currentUser = currentUserProvider.GetCurrentUser();
        bool isSystemAdministrator = currentUser.NativeUser.IsSystemAdministrator;
        if (!isSystemAdministrator) return false;
        return true;
      };

      _configStore = configStore;
      _doPackageReaderJob = readerJob =>
      {
        // Takes the first child solution-cache entry; First throws InvalidOperationException if
        // there is none. The stream and reader are disposed once the job returns, so the job must
        // not keep the reader.
        IEntryChunksSetWithId packageQueryResult = _configStore.ListItemsByParent(EntryId, EntryScopeEnum.ESEL_CHILD, EntryType.ETGUID_SOLUTIONCACHE, null).First();
        byte[] packageData = packageQueryResult.Data.GetChunk(CHUNK_SOLUTION);

        using (MemoryStream memoryStream = new MemoryStream(packageData))
        using (PackageReader reader = ZipFilePackageReader.Create(memoryStream))
          readerJob(reader);
      };

      _getSolutionPackage = () =>
      {
        SolutionPackage dstPackage = null;
        _doPackageReaderJob(reader =>
        {
          dstPackage = new SolutionPackage() ;
          dstPackage.Read(reader);
        });

        // The history is loaded from its own entry and attached after the package has been read.
        dstPackage.History = LoadHistory();
        return dstPackage;
      };

      _solutionProperties = new Lazy<ISolutionProperties>(() =>
      {
        ISolutionProperties solutionProperties = solutionPropertiesFactory(_getSolutionPackage);
        return solutionProperties;
      });
    }


    public void Lock() => _isLocked = true;

    public bool Unlock(string password)
    {
      // The role check runs before any package read, so a non-administrator gets a
      // SecurityException rather than a false result.
      if (!_canCallUnlock())
        throw new SecurityException("Only system administrator can unlock solutions");

      bool  res = false;
      _doPackageReaderJob(reader =>
      {
        SolutionReader solutionReader = new SolutionReader(reader);
        // Any exception from the password check or the history write is traced and becomes false.
        // The lock flag is cleared only after the history has been saved.
        try
        {
          solutionReader.CheckPassword(password);
          DoHistoryRwJob(solutionHistory =>
          {
            const string  scriptUnlock = "Solution unlocked by Managed API";
            solutionHistory.Add(scriptUnlock);
          });

          res = true;
          this._isLocked = false;
        }
        catch (Exception ex)
        {
          Trace.TraceError(ex.ToString());
          res = false;
        }
      });

      return res;
    }

    public void ThrowIfLocked()
    {
      if (_isLocked)
        throw new SecurityException($"Solution '{Name}' is locked");

    }

    #region IFolder

    /// <summary>
    /// Hides the base method with an empty one, so calls through a SolutionRootFolder reference
    /// skip both the lock check and the inner verification.
    /// </summary>
    public new void VerifyCanMoveTo(IFolder targetFolder)
    {
    }

    #endregion

    public bool CanCallUnlock => _canCallUnlock();

    public bool IsLocked => _isLocked;

    public override bool IsSolutionRoot => true;

    public override bool IsSolutionSubFolder => false;

    public ISolutionProperties Properties => _solutionProperties.Value;

    /// <summary>
    /// Read-modify-write: it loads the history, applies the job, then saves the whole history back.
    /// If the job throws, nothing is saved.
    /// </summary>
    private void DoHistoryRwJob(Action<SolutionHistory> solutionHistoryJob)
    {
      SolutionHistory solutionHistory = LoadHistory();
      solutionHistoryJob(solutionHistory);
      SaveHistory(solutionHistory);
    }

    private SolutionHistory LoadHistory()
    {
      IEntryChunksSetWithId packageQueryResult = _configStore.ListItemsByParent(EntryId, EntryScopeEnum.ESEL_CHILD, EntryType.ETGUID_SOLUTIONCACHE_HISTORY, null).First();
      byte[] historyData = packageQueryResult.Data.GetChunk(CHUNK_HISTORY);

      using (MemoryStream memoryStream = new MemoryStream(historyData))
      {
        SolutionHistory solutionHistory = ObjectSerializer.Deserialize<SolutionHistory>(memoryStream);
        return solutionHistory;
      }
    }

    private void SaveHistory(SolutionHistory solutionHistory)
    {
      using (MemoryStream memoryStream = new MemoryStream())
      {
        ObjectSerializer.Serialize(solutionHistory, memoryStream);

        // The entry is queried again and its HIST chunk replaced before the full chunk set is
        // saved under the entry's id.
        IEntryChunksSetWithId packageQueryResult = _configStore.ListItemsByParent(EntryId, EntryScopeEnum.ESEL_CHILD, EntryType.ETGUID_SOLUTIONCACHE_HISTORY, null).First();
        packageQueryResult.Data.AddChunk(CHUNK_HISTORY, memoryStream.ToArray(), false);

        _configStore.SaveEntry(packageQueryResult.Id, 0, packageQueryResult.Data);
      }

    }

    /// <summary>
    /// Empty, so Delete on a root runs with no lock check.
    /// </summary>
    protected override void VerifyCanDelete()
    {
    }
  }
}
