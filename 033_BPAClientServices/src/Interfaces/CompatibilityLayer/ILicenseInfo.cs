/*
 * COM interface reading a license key's type and details.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;

	[ComImport]
	[ComVisible(true)]
	[Guid("FC8DC031-14B5-432F-BF04-C0DE1563F126")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ILicenseInfo
	{
		void GetLicenseKeyType(out byte pbKeyType);
		/// <summary>
		/// MarshalAs I1 sends bBrief as one byte instead of the default COM boolean.
		/// </summary>
		void GetLicenseDetails([MarshalAs(UnmanagedType.I1)] bool bBrief, TEXTLICENSEKEY licenseKey, StringBuilder lpbstrDetails);
	}

	/// <summary>
	/// license key as fixed length text.
	/// </summary>
	public struct TEXTLICENSEKEY
	{
		/// <summary>
		/// ByValTStr with SizeConst 32 embeds a 32-character buffer including the terminating null,
		/// so at most 31 characters pass.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string szLicenseKey;
	}
}
