using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives
{
    /// <summary>
    /// A licence key as the server's licensing interface hands it out; same layout as
    /// _LICENSEENTRY_DOMAIN, with the texts read as ANSI strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    internal struct LICENSEENTRY
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szUsage;
        public TEXTLICENSEKEY LicenseKey;
        public uint dwKeyType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szDetails;
        public int bEvalVer;
        public System.Runtime.InteropServices.FILETIME ftExpiry;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    internal struct TEXTLICENSEKEY
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szLicenseKey;
    }

    /// <summary>
    /// The long description of a licence key.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    internal struct LICENSEDETAILS
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szLongDetails;
    }
}
