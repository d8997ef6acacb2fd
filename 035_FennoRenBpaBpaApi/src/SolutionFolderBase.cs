/*
 * Base for folders inside a solution. It wraps a regular folder, forwards IFolder members to it,
 * and runs a solution-lock check before each change. Folders returned by create, copy and new
 * calls are wrapped again through a factory, so they stay solution folders tied to the same root.
 * The Folders and Tasks views are rebuilt from the inner folder's contents on each access. Derived
 * classes say whether they are the root or a subfolder, and what deleting requires.
 */
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;
using System;
using System.Collections.Generic;
using System.Linq;
using SolutionLib;

namespace FennoRen.Bpa.BpaApi
{
  internal abstract class SolutionFolderBase : SolutionMember, IFolder
  {
    private readonly IRegularFolder _inner;
    private readonly Func<IFolder, ISolutionSubFolder> _solutionFolderFactory;
    private readonly FolderSolutionSubFoldersFactory _folderSolutionSubFoldersFactory;
    private readonly SolutionFolderTasksFactory _solutionFolderTasksFactory;
    private readonly TaskSetExporterFactory _taskSetExporterFactory;

    public SolutionFolderBase(IRegularFolder inner,
                              SolutionSubFolderFactory solutionSubFolderFactory,
                              FolderSolutionSubFoldersFactory folderSolutionSubFoldersFactory,
                              SolutionFolderTasksFactory solutionFolderTasksFactory,
                              ISolutionRootFolder solutionRoot,
                              TaskSetExporterFactory taskSetExporterFactory) : base(solutionRoot)

    {
      _inner = inner;
      _folderSolutionSubFoldersFactory = folderSolutionSubFoldersFactory;
      _solutionFolderTasksFactory = solutionFolderTasksFactory;
      // A folder that is already a solution subfolder is returned as is. Anything else must be an
      // IRegularFolder, or the cast throws InvalidCastException; it is then wrapped with this
      // folder's solution root.
      _solutionFolderFactory = folder =>
      {
        if (folder is ISolutionSubFolder solutionSubFolder) return solutionSubFolder;

        IRegularFolder newInner = (IRegularFolder)folder;
        return solutionSubFolderFactory(SolutionRoot, newInner);

      };
      _taskSetExporterFactory = taskSetExporterFactory;
    }

    #region IFolder

    // Properties
    public string Name { get => _inner.Name; set { 
        ThrowIfSolutionIsLocked(); 
        _inner.Name = value; 
        } }
    public string Description { get => _inner.Description; set { 
        ThrowIfSolutionIsLocked(); 
        _inner.Description = value; 
        } }
    /// <summary>
    /// Solution folders never report import support, whatever the inner folder would say.
    /// </summary>
    public bool CanImport => false;
    public string Category => _inner.Category;
    public string CreatedByCachedUserName => _inner.CreatedByCachedUserName;
    public string ModifiedByCachedUserName => _inner.ModifiedByCachedUserName;
    public DateTimeOffset CreatedAt => _inner.CreatedAt;
    public DateTimeOffset ModifiedAt => _inner.ModifiedAt;

    /// <inheritdoc/>
    public IFolderFolders Folders
    {
      get
      {
        // A new scope object is built on each get. The cast of each child to IRegularFolder sits
        // in a lazy Select, so it runs when the sequence is enumerated, not here.
        IFolderSolutionSubFolders foldersOrientedScope = _folderSolutionSubFoldersFactory(SolutionRoot, _inner.Folders.Select(f => (IRegularFolder)f));
        return foldersOrientedScope;
      }
    }

    /// <inheritdoc/>
    public IFolderTasks Tasks => _solutionFolderTasksFactory(SolutionRoot, _inner.Tasks.Select(t => (IStandardTask)t));

    /// <inheritdoc/>
    public IFolderPermissions Permissions => _inner.Permissions;

    public ITaskSetExporter NewTaskSetExporter()
    {
      // Exports only this folder's entry. The flag is true for both derived classes shown: a root
      // reports IsSolutionRoot and a subfolder reports IsSolutionSubFolder.
      ITaskSetExporter taskSetExporter = _taskSetExporterFactory(new IEntryId[] { this.EntryId }, this.IsSolutionRoot || this.IsSolutionSubFolder);
      return taskSetExporter;
    }

    /// <inheritdoc/>
    public IFolder CopyFolder(string targetName, IFolder sourceFolder)
    {
      ThrowIfSolutionIsLocked();
      return _solutionFolderFactory(_inner.CopyFolder(targetName, sourceFolder));
    }

    /// <inheritdoc/>
    public IEnumerable<ITask> CopyTasks(IEnumerable<ITask> sourceTasks) 
    { 
      ThrowIfSolutionIsLocked();
      // Copied tasks come back from the inner folder unwrapped, unlike folder results, which go
      // through the solution folder factory.
      return _inner.CopyTasks(sourceTasks); 
    }

    /// <inheritdoc/>
    public ITask CopyTask(string targetName, ITask sourceTask) 
    {
      ThrowIfSolutionIsLocked();
      return _inner.CopyTask(targetName, sourceTask); 
    }

    /// <inheritdoc/>
    public void MoveTask(ITask sourceTask) 
    {
      ThrowIfSolutionIsLocked();
      _inner.MoveTask(sourceTask); 
    }

    /// <inheritdoc/>
    public void MoveFolderFrom(IFolder sourceFolder) 
    {
      ThrowIfSolutionIsLocked();
      _inner.MoveFolderFrom(sourceFolder); 
    }

    /// <inheritdoc/>
    public void MoveFolderTo(IFolder targetFolder) 
    {
      ThrowIfSolutionIsLocked();      
      _inner.MoveFolderTo(targetFolder); 
    }

    /// <inheritdoc/>
    public ITask CreateEmptyTask(string name) 
    {
      ThrowIfSolutionIsLocked();
      return _inner.CreateEmptyTask(name); 
    }

    /// <inheritdoc/>
    public virtual IFolder CreateSubFolder(string name)
    {
      ThrowIfSolutionIsLocked();
      IFolder folder = _inner.CreateSubFolder(name);
      return _solutionFolderFactory(folder);
    }

    /// <inheritdoc/>
    public void VerifyCanMoveTo(IFolder targetFolder) 
    {
      ThrowIfSolutionIsLocked();
      _inner.VerifyCanMoveTo(targetFolder); 
    }

    /// <inheritdoc/>
    public void VerifyCanMoveFrom(IFolder sourceFolder) 
    {
      ThrowIfSolutionIsLocked();
      _inner.VerifyCanMoveFrom(sourceFolder);
    }

    /// <inheritdoc/>
    public void Delete()
    {
      // The lock rule for deletion comes from the derived class instead of
      // ThrowIfSolutionIsLocked, so a root and a subfolder can behave differently.
      VerifyCanDelete();
      _inner.Delete();
    }

    /// <inheritdoc/>
    public void Load() => _inner.Load();

    /// <inheritdoc/>
    public IFolder NewEmptyFolder(string name)
    {
      ThrowIfSolutionIsLocked();
      IFolder folder = _inner.NewEmptyFolder(name);
      return _solutionFolderFactory(folder);
    }

    /// <inheritdoc/>
    public IFolder NewEmptyFolder()
    {
      ThrowIfSolutionIsLocked();
      IFolder folder = _inner.NewEmptyFolder();
      return _solutionFolderFactory(folder);
    }

    /// <inheritdoc/>
    public ITask NewEmptyTask(string name)
    {
      ThrowIfSolutionIsLocked();
      return _inner.NewEmptyTask(name);
    }

    /// <inheritdoc/>
    public ITask NewEmptyTask()
    {
      ThrowIfSolutionIsLocked();
      return _inner.NewEmptyTask();
    }

    /// <inheritdoc/>
    public void Save()
    {
      ThrowIfSolutionIsLocked();
      _inner.Save();
    }

    /// <inheritdoc/>
    public void VerifyCanMoveTaskFrom(ITask task)
    {
      ThrowIfSolutionIsLocked();
      _inner.VerifyCanMoveTaskFrom(task);
    }

    /// <inheritdoc/>
    public abstract bool IsSolutionRoot { get; }

    /// <inheritdoc/>
    public abstract bool IsSolutionSubFolder { get; }

    #endregion

    /// <summary>
    /// Builds the error message from the given root's name and always throws, so it never returns
    /// normally.
    /// </summary>
    protected void ThrowSolutionLocked(ISolutionRootFolder solutionRoot)
    {
      throw new InvalidOperationException($"Operation is not allowed until the solution '{solutionRoot.Name}' is unlocked");
    }

    protected abstract void VerifyCanDelete();


    #region INamedItem

    /// <summary>
    /// The identity is the inner folder's, so wrapping does not change which stored entry this
    /// object refers to.
    /// </summary>
    public IEntryId EntryId => _inner.EntryId;
    /// <summary>
    /// The explicit INamedItem name reads the inner folder through its own INamedItem view,
    /// separate from the settable Name above.
    /// </summary>
    string INamedItem.Name => ((INamedItem)_inner).Name;

    #endregion

  }
}
