/*
 * Holds the settings of one ODBC managed connection as plain managed properties that callers can
 * read and override. The constructor keeps two native config-store pointers and rejects a zero
 * first pointer. LoadFromNativeConfig fills most properties from a native _DRIVER_INFO structure.
 * It reads ANSI strings and 32-bit integers at fixed byte offsets and turns the integer flags into
 * booleans. ConnectionString, BooleanTrue and BooleanFalse are never filled by that loader, so
 * they keep whatever a caller last assigned. Dispose follows the usual disposing-flag pattern.
 */
namespace Tool
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Every property is virtual, so a derived class can replace how any single setting is stored
    /// or computed.
    /// </summary>
    public class OdbcManagedConnectionInfo : IDisposable
    {
        private string _ConnectionString;
        private string _Id;
        private string _Name;
        private string _ProviderName;
        private string _ShowTableTypes;
        private string _CurrentDateFunction;
        private string _SpecialCharacters;
        private bool _UseSchemas;
        private string _CatalogSeparator;
        private bool _UseCatalogs;
        private string _LiteralIdPrefix;
        private string _LiteralIdSuffix;
        private string _OuterJoinSymbol;
        private int _DefaultSample;
        private string _DateFormat;
        private string _BooleanTrue;
        private string _BooleanFalse;
        /// <summary>
        /// These two pointers are only stored; nothing in Dispose releases them, so their lifetime
        /// stays with whoever created them.
        /// </summary>
        private IntPtr _connectionStorageConfigStore;
        private IntPtr _fullProductConfigStore;

        /// <summary>
        /// The second pointer is accepted as given and may be IntPtr.Zero.
        /// </summary>
        public OdbcManagedConnectionInfo(IntPtr connectionStorageConfigStore, IntPtr defaultCharactericticsConfigStore)
        {
            // Only the connection-storage pointer is checked; an instance cannot be built without
            // it.
            if (connectionStorageConfigStore == IntPtr.Zero)
            {
                throw new ArgumentNullException("nativeConfigStore");
            }
            this._connectionStorageConfigStore = connectionStorageConfigStore;
            this._fullProductConfigStore = defaultCharactericticsConfigStore;
        }

        private void ReleaseManagedResources()
        {
        }

        /// <summary>
        /// The caller must pass a valid pDriverInfo that stays readable for the whole call, because
        /// every read dereferences it directly. The pointer is not stored, so the structure may be
        /// freed once this returns. Id and Name come from the arguments, not from the structure.
        /// Each string goes through NullSafePtrToStringAnsi, and each integer is read raw with no
        /// validation.
        /// </summary>
        internal virtual unsafe void LoadFromNativeConfig(string id, string name, _DRIVER_INFO* pDriverInfo)
        {
            this.Id = id;
            this.Name = name;
            // The provider name is the ANSI string at offset zero, the start of the structure
            // itself.
            this.ProviderName = Module1.NullSafePtrToStringAnsi((IntPtr) pDriverInfo);
            // The offsets mix hex and decimal notation. The next line's 260 equals 0x104, which
            // sits below this line's 0x128 even though it is read after it.
            this.ShowTableTypes = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 0x128));
            this.CurrentDateFunction = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 260));
            this.SpecialCharacters = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 0x180));
            // Any nonzero value gives true, so a stored 1 and a stored -1 both set UseSchemas to
            // true; only 0 gives false.
            this.UseSchemas = ((*((int*) (((byte*) pDriverInfo) + 0x34c))) == 0) ? false : true;
            this.CatalogSeparator = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 0x2c8));
            // This uses the same zero/nonzero rule as UseSchemas, applied to the int four bytes
            // further on (0x350 versus 0x34c).
            this.UseCatalogs = ((*((int*) (((byte*) pDriverInfo) + 0x350))) == 0) ? false : true;
            this.LiteralIdPrefix = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 0x2d8));
            this.LiteralIdSuffix = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 0x2e0));
            this.OuterJoinSymbol = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 0x300));
            // The int is copied unchanged, so zero or a negative value passes straight into
            // DefaultSample.
            this.DefaultSample = *((int*) (((byte*) pDriverInfo) + 0x31c));
            // This is the last read. Properties not assigned in this method keep their earlier
            // values when it is called again.
            this.DateFormat = Module1.NullSafePtrToStringAnsi((IntPtr) (((byte*) pDriverInfo) + 0x354));
        }

        public virtual string ConnectionString
        {
            get
            {
                return this._ConnectionString;
            }
            set
            {
                this._ConnectionString = value;
            }
        }

        public virtual string Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }

        public virtual string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public virtual string ProviderName
        {
            get
            {
                return this._ProviderName;
            }
            set
            {
                this._ProviderName = value;
            }
        }

        public virtual string ShowTableTypes
        {
            get
            {
                return this._ShowTableTypes;
            }
            set
            {
                this._ShowTableTypes = value;
            }
        }

        public virtual string CurrentDateFunction
        {
            get
            {
                return this._CurrentDateFunction;
            }
            set
            {
                this._CurrentDateFunction = value;
            }
        }

        public virtual string SpecialCharacters
        {
            get
            {
                return this._SpecialCharacters;
            }
            set
            {
                this._SpecialCharacters = value;
            }
        }

        /// <summary>
        /// MarshalAs U1 makes the bool cross a native boundary as a single byte rather than the
        /// default four-byte form.
        /// </summary>
        public virtual bool UseSchemas
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._UseSchemas;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._UseSchemas = value;
            }
        }

        public virtual string CatalogSeparator
        {
            get
            {
                return this._CatalogSeparator;
            }
            set
            {
                this._CatalogSeparator = value;
            }
        }

        /// <summary>
        /// This uses the same one-byte marshaling as UseSchemas for callers outside managed code.
        /// </summary>
        public virtual bool UseCatalogs
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._UseCatalogs;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._UseCatalogs = value;
            }
        }

        public virtual string LiteralIdPrefix
        {
            get
            {
                return this._LiteralIdPrefix;
            }
            set
            {
                this._LiteralIdPrefix = value;
            }
        }

        public virtual string LiteralIdSuffix
        {
            get
            {
                return this._LiteralIdSuffix;
            }
            set
            {
                this._LiteralIdSuffix = value;
            }
        }

        public virtual string OuterJoinSymbol
        {
            get
            {
                return this._OuterJoinSymbol;
            }
            set
            {
                this._OuterJoinSymbol = value;
            }
        }

        public virtual int DefaultSample
        {
            get
            {
                return this._DefaultSample;
            }
            set
            {
                this._DefaultSample = value;
            }
        }

        public virtual string DateFormat
        {
            get
            {
                return this._DateFormat;
            }
            set
            {
                this._DateFormat = value;
            }
        }

        public virtual string BooleanTrue
        {
            get
            {
                return this._BooleanTrue;
            }
            set
            {
                this._BooleanTrue = value;
            }
        }

        public virtual string BooleanFalse
        {
            get
            {
                return this._BooleanFalse;
            }
            set
            {
                this._BooleanFalse = value;
            }
        }

        /// <summary>
        /// Dispose() always passes true. With false, as a finalizer path would pass, this method
        /// does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // GC.SuppressFinalize stops any finalizer a derived class might declare from running
            // again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
