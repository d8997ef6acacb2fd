using System;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.InternalInterfaces;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskChunksSet : ITaskChunksSet
    {
        #region Fields

        /// <summary>
        /// The wrapped chunk set; every property reads and writes it directly, with no caching, so
        /// changes are seen at once.
        /// </summary>
        private readonly IEntryChunksSet _taskData;
        /// <summary>
        /// Turns raw user and permission ids read from chunks into IEntryId objects.
        /// </summary>
        private readonly IEntryIdFactory _entryIdFactory;

        #endregion

        #region Constructors

        public TaskChunksSet(IEntryIdFactory entryIdFactory, IEntryChunksSet taskData)
        {
            _taskData = taskData;
            _entryIdFactory = entryIdFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposed so callers can save the raw set or subscribe to its OnDataChanged event.
        /// </summary>
        public IEntryChunksSet InnerChunksSet => _taskData;

        #endregion

        #region Chunks definitions

        /// <summary>
        /// Each tag constant names the stored chunk its property uses; changing one makes existing
        /// entries' data under the old tag unreachable.
        /// </summary>
        private const string ACNT = "ACNT";

        private const string ACST = "ACST";

        private const string DMOD = "DMOD";

        private const string DSBL = "DSBL";

        private const string FNCT = "FNCT";

        private const string TFNC = "TFNC";

        private const string ICTD = "ICTD";

        private const string ICTN = "ICTN";

        private const string IMGN = "IMGN";

        private const string LGID = "LGID";

        private const string RUNT = "RUNT";

        private const string SCPT = "SCPT";

        /// <summary>
        /// Key passed for both encrypted chunks, CPYR and CPPW; reading needs the same key that was
        /// used when writing.
        /// </summary>
        private const string COPYRIGHT_KEY = "<COPYRIGHT_KEY>";

        private const string CPYR = "CPYR";

        private const string CPPW = "CPPW";

        private const string TCBV = "TCBV";

        private const string TFCT = "TFCT";

        private const string TFRM = "TFRM";

        private const string TIME = "TIME";

        private const string TVCT = "TVCT";

        private const string TVAR = "TVAR";

        private const string TVDV = "TVDV";

        private const string UPDT = "UPDT";

        private const string EDBG = "EDBG";

        private const string MNST = "MNST";

        private const string MXCF = "MXCF";

        private const string TMOT = "TMOT";

        private const string NHCN = "NHCN";

        private const string NHCT = "NHCT";

        private const string TRHR = "TRHR";

        private const string XCDA = "XCDA";

        private const string PermissionsChunk = "PERM";

        #endregion

        #region Task chunks

        /// <summary>
        /// Set by Task from the number of available steps in the control flow each time it is
        /// edited.
        /// </summary>
        public int ProvidersNumber
        {
            get => _taskData.GetDWORDChunk(ACNT);
            set => _taskData.AddDWORDChunk(ACNT, value);
        }

        public bool IsAutoChoosingStart
        {
            // An absent chunk defaults to 1, so auto-choosing the start is on unless 0 was stored.
            // True and false are stored as 1 and 0.
            get => _taskData.GetDWORDChunk(ACST, 1) != 0;
            set => _taskData.AddDWORDChunk(ACST, value ? 1 : 0);
        }

        public DateTime CreatedAt
        {
            get => _taskData.GetCreatedAt();
            set => _taskData.AddCreatedAt(value);
        }

        public string CreatedByCachedUserName
        {
            get => _taskData.GetCreatedByCachedUserName();
            set => _taskData.AddCreatedByCachedUserName(value);
        }

        public IEntryId CreatedBy
        {
            get => _entryIdFactory.CreateEntryId(_taskData.GetCreatedByUser());
            set => _taskData.AddCreatedByUser(value);
        }

        public IEntryId PermissionsEntryId
        {
            get
            {
                // Returns null for an absent chunk instead of asking GetEntryIdChunk for it.
                if (!_taskData.IsChunkPresent(PermissionsChunk))
                {
                    return null;
                }

                var entryIdDomain = _taskData.GetEntryIdChunk(PermissionsChunk);

                return _entryIdFactory.CreateEntryId(entryIdDomain);
            }
            set => _taskData.AddEntryIdChunk(PermissionsChunk, value);
        }

        public string Description
        {
            get => _taskData.GetDescription();
            set => _taskData.AddDescription(value);
        }

        public bool IsFreeTypeMode
        {
            get => _taskData.GetBOOLChunk(DMOD);
            set => _taskData.AddBOOLChunk(DMOD, value);
        }

        public bool IsDisabled
        {
            get => _taskData.GetBOOLChunk(DSBL);
            set => _taskData.AddBOOLChunk(DSBL, value);
        }

        public int FunctionsNumber
        {
            get => _taskData.GetDWORDChunk(FNCT);
            set => _taskData.AddDWORDChunk(FNCT, value);
        }

        public byte[] Functions
        {
            get => _taskData.GetChunk(TFNC);
            set => _taskData.AddChunk(TFNC, value);
        }

        public byte[] Categories
        {
            get => _taskData.GetChunk(ICTD);
            set => _taskData.AddChunk(ICTD, value);
        }

        public int CategoriesNumber
        {
            get => _taskData.GetDWORDChunk(ICTN);
            set => _taskData.AddDWORDChunk(ICTN, value);
        }

        public int IconNumber
        {
            get => _taskData.GetDWORDChunk(IMGN);
            set => _taskData.AddDWORDChunk(IMGN, value);
        }

        public Guid LoggingGuid
        {
            get => _taskData.GetGuidChunk(LGID);
            set => _taskData.AddGuidChunk(LGID, value);
        }

        public IEntryId ModifiedBy
        {
            get => _entryIdFactory.CreateEntryId(_taskData.GetModifiedByUser());
            set => _taskData.AddModifiedByUser(value);
        }

        public DateTime ModifiedAt
        {
            get => _taskData.GetModifiedAt();
            set => _taskData.AddModifiedAt(value);
        }

        public string ModifiedByCachedUserName
        {
            get => _taskData.GetModifiedByCachedUserName();
            set => _taskData.AddModifiedByCachedUserName(value);
        }

        public string Name
        {
            get => _taskData.GetName();
            set => _taskData.AddName(value);
        }

        public string OwnerCachedUserName
        {
            get => _taskData.GetOwnerCachedUserName();
            set => _taskData.AddOwnerCachedUserName(value);
        }

        public IEntryId Owner
        {
            get => _entryIdFactory.CreateEntryId(_taskData.GetOwnerUser());
            set => _taskData.AddOwnerUser(value);
        }

        public byte[] PermittedRunTimes
        {
            // An absent chunk reads as an empty array rather than null.
            get => _taskData.GetChunk(RUNT, new byte[0]);
            set => _taskData.AddChunk(RUNT, value);
        }

        public string Script
        {
            get => _taskData.GetTextChunk(SCPT);
            set => _taskData.AddTextChunk(SCPT, value);
        }

        public string Copyright
        {
            // An absent chunk reads as null. The setter removes the chunk for null rather than
            // encrypting it, so null round-trips as absent.
            get => _taskData.GetEncryptedTextChunk(CPYR, COPYRIGHT_KEY, null);
            set
            {
                if (value == null)
                {
                    _taskData.RemoveChunk(CPYR);
                    return;
                }

                _taskData.AddEncryptedTextChunk(CPYR, COPYRIGHT_KEY, value);
            }
        }

        public string CopyrightPassword
        {
            get => _taskData.GetEncryptedTextChunk(CPPW, COPYRIGHT_KEY, null);
            set
            {
                if (value == null)
                {
                    _taskData.RemoveChunk(CPPW);
                    return;
                }

                _taskData.AddEncryptedTextChunk(CPPW, COPYRIGHT_KEY, value);
            }
        }

        public int CompatibilityVersion
        {
            get => _taskData.GetDWORDChunk(TCBV);
            set => _taskData.AddDWORDChunk(TCBV, value);
        }

        public int FormulaNumber
        {
            get => _taskData.GetDWORDChunk(TFCT);
            set => _taskData.AddDWORDChunk(TFCT, value);
        }

        public byte[] Formulas
        {
            get => _taskData.GetChunk(TFRM);
            set => _taskData.AddChunk(TFRM, value);
        }

        public DateTime Time
        {
            // Read back as local file time but written through AddFileTimeChunk; the same pairing
            // is used for UpdatedAt.
            get => _taskData.GetLocalFileTimeChunk(TIME);
            set => _taskData.AddFileTimeChunk(TIME, value);
        }

        public int TaskVariablesNumber
        {
            get => _taskData.GetDWORDChunk(TVCT);
            set => _taskData.AddDWORDChunk(TVCT, value);
        }

        public byte[] TaskVariables
        {
            get => _taskData.GetChunk(TVAR);
            set => _taskData.AddChunk(TVAR, value);
        }

        public byte[] TaskVariablesValues
        {
            get => _taskData.GetChunk(TVDV, new byte[0]);
            // Null is stored as an empty array, and an absent chunk also reads as empty, so the
            // getter never returns null.
            set => _taskData.AddChunk(TVDV, value ?? new byte[0]);
        }

        public DateTime UpdatedAt
        {
            get => _taskData.GetLocalFileTimeChunk(UPDT);
            set => _taskData.AddFileTimeChunk(UPDT, value);
        }

        public Version Version
        {
            get => _taskData.GetVersionChunk();
            set => _taskData.AddVersionChunk(value);
        }

        public bool IsDebugEnabled
        {
            get => _taskData.GetBOOLChunk(EDBG, false);
            set => _taskData.AddBOOLChunk(EDBG, value);
        }

        public int MaxInstances
        {
            // An absent chunk reads as 1 instance; the failure and timeout limits below default to
            // 0.
            get => _taskData.GetDWORDChunk(MNST, 1);
            set => _taskData.AddDWORDChunk(MNST, value);
        }

        public int MaxConsecutiveFailures
        {
            get => _taskData.GetDWORDChunk(MXCF, 0);
            set => _taskData.AddDWORDChunk(MXCF, value);
        }

        public uint Timeout
        {
            // Stored as a signed DWORD and cast back in the default unchecked context. For
            // example, 3000000000u is stored as -1294967296 and reads back as 3000000000u.
            get => (uint)_taskData.GetDWORDChunk(TMOT, 0);
            set => _taskData.AddDWORDChunk(TMOT, (int)value);
        }

        public int ExcludedNationalHolidaysNumber
        {
            get => _taskData.GetDWORDChunk(NHCN, 0);
            set => _taskData.AddDWORDChunk(NHCN, value);
        }

        public byte[] ExcludedNationalHolidays
        {
            get => _taskData.GetChunk(NHCT, new byte[0]);
            set => _taskData.AddChunk(NHCT, value);
        }

        /// <summary>
        /// Read-only here; null means the chunk is absent, otherwise its stored DWORD is returned.
        /// </summary>
        public int? LastRunHResult
        {
            get
            {
                if (!_taskData.IsChunkPresent(TRHR))
                {
                    return null;
                }

                return _taskData.GetDWORDChunk(TRHR);
            }
        }

        public XElement CustomData
        {
            get
            {
                // Missing, null or empty text reads as null; anything else must parse as a single
                // XML element or XElement.Parse throws.
                var text = _taskData.GetTextChunk(XCDA, null);
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }

                return XElement.Parse(text);
            }
            // Written without formatting whitespace; the value must be non-null because ToString
            // is called on it.
            set => _taskData.AddTextChunk(XCDA, value.ToString(SaveOptions.DisableFormatting));
        }

        #endregion
    }
}
