/*
 * Wraps a native installer library in two disposable classes. InsDef opens an installer definition
 * from a path, and OEM opens an OEM executable with an optional code; each holds the native handle
 * its open call returns. Both constructors build Lazy wrappers, so each getter calls into the
 * library on first read and then returns the cached value. OEM.GetEdition builds an Edition that
 * copies a fixed-layout EDITION_INFO record when it is created and makes later calls through the
 * parent OEM's handle. Handles are released by Dispose or, if that is never called, by the
 * finalizer, so values should be read before disposal.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;


namespace solvotor
{
    /// <summary>
    /// Owns one native definition handle for its lifetime. The constructor opens it, Dispose or the
    /// finalizer closes it, and every property is read through it.
    /// </summary>
    public class InsDef : IDisposable
    {
        /// <summary>
        /// Every import sets PreserveSig to false, so the runtime treats the native return value as
        /// an HRESULT and throws an exception for a failure code; the out parameter carries the
        /// real result. BStr outputs are converted to managed strings by the marshaller, which also
        /// frees the native BSTR.
        /// </summary>
        static class NativeMethods {
            /// <summary>
            /// CharSet.Unicode makes LPTStr a UTF-16 string here, so the path is passed as wide
            /// characters. On success the handle is written to HandleOut; a failure HRESULT becomes
            /// an exception instead.
            /// </summary>
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void OpenInsDef(out IntPtr HandleOut, [MarshalAs(UnmanagedType.LPTStr)] string InsDefPath);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefProductName(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefBmpLeft(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefBmpBanner(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefBmpSplash(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefOemExe(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefOemResDir(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefLongProductName(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            /// <summary>
            /// The flag is marshalled as a 4-byte Win32 BOOL, so any nonzero native value reads as
            /// true.
            /// </summary>
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefInstallDataModeller(IntPtr Handle, [MarshalAs(UnmanagedType.Bool)] out bool Value);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefSetupTextColor(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefSetupBorderColor(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefSetupBackgroundColor(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefSetupUnavailableColor(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefSetupHelpColor(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetInsDefSetupIconsBackColor(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Name);
            /// <summary>
            /// Called only from Dispose(bool), which zeroes the field afterwards, so a given handle
            /// reaches this call at most once.
            /// </summary>
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void CloseInsDef(IntPtr Handle);

        }

        /// <summary>
        /// The first read of any of these properties triggers the native call; later reads return
        /// the cached value. With the default Lazy mode, an exception thrown by that first call is
        /// cached and rethrown on every later read.
        /// </summary>
        public string ProductName { get { return productName.Value; } }
        public string LongProductName { get { return longProductName.Value; } }
        public string BmpLeft { get { return bmpLeft.Value; } }
        public string BmpBanner { get {return bmpBanner.Value;}  }
        public string BmpSplash { get { return bmpSplash.Value; } }
        public string OemExe { get { return oemExe.Value; } }
        public string OemResDir { get { return oemResDir.Value; } }
        public string SetupTextColor { get { return setupTextColor.Value; } }
        public string SetupBorderColor { get { return setupBorderColor.Value; } }
        public string SetupBackgroundColor { get { return setupBackgroundColor.Value; } }
        public string SetupUnavailableColor { get { return setupUnavailableColor.Value; } }
        public string SetupHelpColor { get { return setupHelpColor.Value; } }
        public string SetupIconsBackColor { get { return setupIconsBackColor.Value; } }
        public bool InstallDataModeller { get {  return installDataModeller.Value; } }
        /// <summary>
        /// The constructor replaces these null initialisers with real Lazy instances before any
        /// property can be read.
        /// </summary>
        private Lazy<string> productName = null;
        private Lazy<string> longProductName = null;
        private Lazy<string> bmpLeft = null;
        private Lazy<string> bmpBanner = null;
        private Lazy<string> bmpSplash = null;
        private Lazy<string> oemExe = null;
        private Lazy<string> oemResDir = null;
        private Lazy<string> setupTextColor;
        private Lazy<string> setupBorderColor;
        private Lazy<string> setupBackgroundColor;
        private Lazy<string> setupUnavailableColor;
        private Lazy<string> setupHelpColor;
        private Lazy<string> setupIconsBackColor;
        private Lazy<bool> installDataModeller;
        /// <summary>
        /// Native handle from OpenInsDef. IntPtr.Zero means not opened or already closed, and
        /// Dispose checks for that value.
        /// </summary>
        IntPtr ptr = IntPtr.Zero;
        /// <summary>
        /// The open call runs first, so a failure throws before any Lazy is built.
        /// </summary>
        public InsDef(string path)
        {
            NativeMethods.OpenInsDef(out ptr, path);
            // Each lambda reads the ptr field when it first runs, not when it is created. A
            // property first read after Dispose therefore passes IntPtr.Zero to the native getter,
            // while values already read stay cached, so read what you need before disposing.
            productName = new Lazy<string>(() => { 
                string productName;
                NativeMethods.GetInsDefProductName(ptr, out productName);
                return productName;
            });
            longProductName = new Lazy<string>(() =>
            {
                string longProductName;
                NativeMethods.GetInsDefLongProductName(ptr, out longProductName);
                return longProductName;
            });
            bmpLeft = new Lazy<string>(() =>
            {
                string bmp;
                NativeMethods.GetInsDefBmpLeft(ptr, out bmp);
                return bmp;
            });
            bmpBanner = new Lazy<string>(() =>
            {
                string bmp;
                NativeMethods.GetInsDefBmpBanner(ptr, out bmp);
                return bmp;
            });
            bmpSplash = new Lazy<string>(() =>
            {
                string bmp;
                NativeMethods.GetInsDefBmpSplash(ptr, out bmp);
                return bmp;
            });
            oemExe = new Lazy<string>(() =>
            {
                string bmp;
                NativeMethods.GetInsDefOemExe(ptr, out bmp);
                return bmp;
            });
            oemResDir = new Lazy<string>(() =>
            {
                string bmp;
                NativeMethods.GetInsDefOemResDir(ptr, out bmp);
                return bmp;
            });
            setupTextColor = new Lazy<string>(() => {
                string result;
                NativeMethods.GetInsDefSetupTextColor(ptr, out result);
                return result;
            });
            setupBorderColor = new Lazy<string>(() => {
                string result;
                NativeMethods.GetInsDefSetupBorderColor(ptr, out result);
                return result;
            });
            setupBackgroundColor = new Lazy<string>(() => {
                string result;
                NativeMethods.GetInsDefSetupBackgroundColor(ptr, out result);
                return result;
            });
            setupUnavailableColor = new Lazy<string>(() => {
                string result;
                NativeMethods.GetInsDefSetupUnavailableColor(ptr, out result);
                return result;
            });
            setupHelpColor = new Lazy<string>(() => {
                string result;
                NativeMethods.GetInsDefSetupHelpColor(ptr, out result);
                return result;
            });
            setupIconsBackColor = new Lazy<string>(() => {
                string result;
                NativeMethods.GetInsDefSetupIconsBackColor(ptr, out result);
                return result;
            });
            // Follows the same pattern as the string getters, but produces a bool from the BOOL
            // marshalling of GetInsDefInstallDataModeller.
            installDataModeller = new Lazy<bool>(() => {
                bool value;
                NativeMethods.GetInsDefInstallDataModeller(ptr, out value);
                return value;
            }
            );
        }


        /// <summary>
        /// The disposing flag is not consulted, because the only resource is the native handle, so
        /// explicit disposal and finalization close it the same way. disposedValue turns repeated
        /// calls into no-ops, and zeroing ptr keeps CloseInsDef from seeing the same handle twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (ptr != IntPtr.Zero) {
                    NativeMethods.CloseInsDef(ptr);
                    ptr = IntPtr.Zero;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization. It
        /// releases the native handle on the finalizer thread.
        /// </summary>
        ~InsDef() {
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // After explicit cleanup the finalizer has nothing left to do, so the object is
            // removed from the finalization queue.
            GC.SuppressFinalize(this);
        }
        private bool disposedValue = false; // To detect redundant calls
    }
    public class OEM : IDisposable
    {
        /// <summary>
        /// Supplied as the code by the one-argument constructor and handed to OpenOEM unchanged.
        /// </summary>
        private const int IgnoreOemCodeValue = -1;
        static class NativeMethods
        {
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void OpenOEM(out IntPtr HandleOut, [MarshalAs(UnmanagedType.LPTStr)] string OemExePath, int OemCode);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetEditionLicenseFile(IntPtr Handle,int Edition, [MarshalAs(UnmanagedType.BStr)] out string Path);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetAboutDialog(IntPtr Handle, int Edition, [MarshalAs(UnmanagedType.BStr)] out string Path);
            /// <summary>
            /// Language has no MarshalAs attribute, so with CharSet.Unicode it goes to the library
            /// as a UTF-16 string.
            /// </summary>
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetEditionLicenseLangFile(IntPtr Handle, int Edition, string Language, [MarshalAs(UnmanagedType.BStr)] out string Path);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetEditionReadMeLangFile(IntPtr Handle, int Edition, string Language, [MarshalAs(UnmanagedType.BStr)] out string Path);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetOEMCompanyName(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Path);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetOEMIcon(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Path);
            /// <summary>
            /// The native EDITION_INFO is copied into a managed struct, field by field, following
            /// the struct's declared layout.
            /// </summary>
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetOEMEditionInfo(IntPtr handle, int EditionCode, out EDITION_INFO Edition);
            /// <summary>
            /// Returns a native pointer and a byte count rather than a managed array; no data is
            /// copied at this point.
            /// </summary>
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void ExtractOEMAPDataToFile(IntPtr Handle, byte bAPCode, int dwEditionCode, out IntPtr ppbData, out uint pcbData);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void CloseOEM(IntPtr HandleOut);
            [DllImport("iwinstall.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Unicode)]
            public static extern void GetOEMCopyrightMessage(IntPtr Handle, [MarshalAs(UnmanagedType.BStr)] out string Copyright);

        }
        /// <summary>
        /// Delegates to the two-argument constructor with IgnoreOemCodeValue, so OpenOEM receives
        /// -1 as the code.
        /// </summary>
        public OEM(string path) : this(path, IgnoreOemCodeValue) { }

        /// <summary>
        /// The native call declares its length as out, so any value the caller puts in length is
        /// not sent; only the returned byte count comes back. oemData points at native memory of
        /// that size, which can be copied with Marshal.Copy(oemData, buffer, 0, (int)length).
        /// </summary>
        public void ExtractOEMAPData(byte bAPCode,int code, out IntPtr oemData, ref uint length)
        {
            NativeMethods.ExtractOEMAPDataToFile(ptr, bAPCode, code, out oemData, out length);
        }

        /// <summary>
        /// Each call builds a new Edition, which makes its info call at once, so a failure reported
        /// by the library surfaces here rather than on later property reads.
        /// </summary>
        public Edition GetEdition(int code) => new Edition(this, code);

        /// <summary>
        /// Does not use this OEM's handle; it only opens a new InsDef from path. The caller owns
        /// the returned object and must dispose it.
        /// </summary>
        public InsDef GetInsdef(string path) => new InsDef(path);

        public string CompanyName {
            get
            {
                return companyName.Value;
            }
        }

        public string CopyrightMessage
        {
            get
            {
                return copyrightMessage.Value;
            }
        }
        public string Icon
        {
            get
            {
                return icon.Value;
            }
        }
        /// <summary>
        /// Represents one edition code within the open OEM. The EDITION_INFO record is copied once
        /// in the constructor, so the plain properties are a snapshot. LicenseFile,
        /// AboutDialogBitmap and the language lookups call the library through the parent's handle,
        /// which must stay open for them.
        /// </summary>
        public class Edition
        {
            /// <summary>
            /// Edition code forwarded on every native call this edition makes.
            /// </summary>
            private readonly int code;
            private readonly OEM oem;
            /// <summary>
            /// Snapshot filled by GetOEMEditionInfo; it is readonly, so it is never refreshed.
            /// </summary>
            private readonly EDITION_INFO info;
            public string LicenseFile { get { return licenseFile.Value; } }
            public string AboutDialogBitmap { get { return aboutDialogBitmap.Value; } }
            /// <summary>
            /// Not cached: each call goes to the library, so repeated calls for the same language
            /// repeat the native lookup.
            /// </summary>
            public string GetLicenseFileLang(string language)
            {
                NativeMethods.GetEditionLicenseLangFile(oem.ptr, code, language, out string Path);
                return Path;
            }
            public string GetReadMeFileLang(string language)
            {
                NativeMethods.GetEditionReadMeLangFile(oem.ptr, code, language, out string Path);
                return Path;
            }
            public string ProgramGroup { get { return info.szProgramGroup; } }
            
            public string SMTPAgentName { get { return info.szSMTPAgentName; } }
            
            public string SQLAgentName { get { return info.szSQLAgentName; } }

            public string WorkflowAgentName { get { return info.szWorkflowAgentName; } }

            public string SchedulerAgentName { get { return info.szSchedAgentName; } }

            public string ShortcutName { get { return info.szShortCutName; } }

            public string WebPortalName { get { return info.szWebPortalName; } }

            public string FileSystemAgentName { get { return info.szFileSystemEventAgentName; } }

            public string ClientName { get { return info.szProdNameClient; } }

            public string ServerName { get { return info.szProdNameServer; } }
            
            public string SQLStoreDefaultDatabase { get { return info.szSQLStoreDefaultDatabase; } }

            public string Description { get { return info.szDescription; } }

            public string DefaultInstallPath { get { return info.szDefaultInstallPath; } }

            /// <summary>
            /// Returned as the raw int from the record; the library defines what its values mean.
            /// </summary>
            public int OperatingSystems { get { return info.dwOperatingSystems; } }

            /// <summary>
            /// Exposed as the record's raw int rather than a bool, so callers see the native value
            /// unchanged.
            /// </summary>
            public int LocalIPOnly { get { return info.bLocalIPOnly; } }
            
            public int MinPasswordLength { get { return info.dwMinPasswordLength; } }

            public int MaxProcessors { get { return info.dwMaxProcessors; } }

            public int PermittedLogonTypes { get { return info.dwPermittedLogonTypes; } }

            public string URL { get { return info.szHelpWebURL; } }

            /// <summary>
            /// Internal, so editions are created through OEM.GetEdition. The info call runs before
            /// the Lazy fields are set, so an exception from it leaves the caller with no partly
            /// built Edition.
            /// </summary>
            internal Edition(OEM oem,int code)
            {
                this.oem = oem;
                this.code = code;
                NativeMethods.GetOEMEditionInfo(oem.ptr, code, out info);
                // Captures oem rather than the handle value, so the lambda reads oem.ptr when it
                // first runs. If the OEM has been disposed by then, IntPtr.Zero is passed.
                licenseFile = new Lazy<string>(() =>
                {
                    string result;
                    NativeMethods.GetEditionLicenseFile(oem.ptr, code, out result);
                    return result;
                });
                aboutDialogBitmap = new Lazy<string>(() =>
                {
                    string result;
                    NativeMethods.GetAboutDialog(oem.ptr, code, out result);
                    return result;
                });
            }
            private Lazy<string> licenseFile;
            private Lazy<string> aboutDialogBitmap;
           
        }

        /// <summary>
        /// Opens the handle before creating the Lazy getters, so an exception from OpenOEM stops
        /// construction before any of them exist.
        /// </summary>
        public OEM(string path,int code)
        {
            NativeMethods.OpenOEM(out ptr, path, code);
            // As in InsDef, each lambda reads ptr at its first evaluation, so these properties
            // should be read before Dispose.
            companyName = new Lazy<string>(() =>
            {
                string result;
                NativeMethods.GetOEMCompanyName(ptr, out result);
                return result;
            });
            icon = new Lazy<string>(() =>
            {
                string result;
                NativeMethods.GetOEMIcon(ptr, out result);
                return result;
            });
            copyrightMessage = new Lazy<string>(() =>
            {
                string result;
                NativeMethods.GetOEMCopyrightMessage(ptr, out result);
                return result;
            });

        }

        /// <summary>
        /// Works like InsDef.Dispose(bool): disposing is ignored, the handle is closed at most once
        /// and then zeroed, and disposedValue turns further calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (ptr != IntPtr.Zero)
                {
                    NativeMethods.CloseOEM(ptr);
                    ptr = IntPtr.Zero;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs only when Dispose was not called, and closes the handle if it is still open.
        /// </summary>
        ~OEM() {
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private Lazy<string> companyName;
        private Lazy<string> copyrightMessage;
        private Lazy<string> icon;
        private bool disposedValue;
        /// <summary>
        /// Handle returned by OpenOEM. Edition instances read it through their oem reference, so
        /// disposing the OEM affects every Edition it created.
        /// </summary>
        IntPtr ptr = IntPtr.Zero;

        /// <summary>
        /// Mirrors the native edition record field for field. The struct is sequential by default,
        /// so field order, sizes and reserved byte arrays fix every later offset, and reordering or
        /// resizing any field shifts all the fields after it. No CharSet is given on the struct, so
        /// ByValTStr fields use the default Ansi marshalling and each SizeConst counts single-byte
        /// characters. bool fields marshal as 4-byte BOOL values, and fields with no wrapping
        /// property still hold their place in the layout.
        /// </summary>
        struct EDITION_INFO
        { // edition
          /// int
            public int dwEditionCode;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szProdNameClient;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szWebPortalName;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szSQLAgentName;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szFileSystemEventAgentName;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szProdNameServer;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] szReserved3;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szSMTPAgentName;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] szReserved4;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szDescription;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szWorkflowAgentName;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szSchedAgentName;

            /// char[64]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szOracleAgentName;

            /// int
            public int dwOperatingSystems;

            /// unsigned int
            public uint dwMaxUsers;

            /// BOOL
            public bool bConCurrent;

            /// unsigned int
            public uint dwMaxTasks;

            /// int
            public int bLocalIPOnly;

            /// int
            public int dwPermittedLogonTypes;

            /// int
            public int dwMaxProcessors;

            /// unsigned int
            public uint dwMaxThreads;

            /// BOOL
            public bool bMultipleDomains;

            /// BOOL
            public bool bScriptAccess;

            /// BOOL
            public bool bAPI;

            /// char[256]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szHelpWebText;

            /// char[256]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szHelpWebURL;

            /// char[216]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 216)]
            public byte[] szReserved;

            /// char[32]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szSQLStoreDefaultDatabase;

            /// unsigned int
            public uint dwVersion;

            /// BOOL
            public bool bOEMLaunch;

            /// int
            public int dwMinPasswordLength;

            /// char[256]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szProgramGroup;

            /// char[256]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szShortCutName;

            /// char[260]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDefaultInstallPath;

        }

    }

}
