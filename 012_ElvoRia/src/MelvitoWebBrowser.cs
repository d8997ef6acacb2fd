/*
 * Extends WebBrowser with a site that answers COM service queries for an Internet security
 * manager. When the browser asks for that service, the site returns itself, cast to the interface
 * requested. Every security manager method returns INET_E_DEFAULT_ACTION, which tells the browser
 * to fall back to its default handling for that call. Any other service is refused with
 * E_NOINTERFACE.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ElvoRia
{
	public class MelvitoWebBrowser : WebBrowser
	{
		public MelvitoWebBrowser()
		{
		}

		/// <summary>
		/// WinForms calls this to create the site object that the control registers with the
		/// browser, so overriding it is what puts the custom site in place.
		/// </summary>
		protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
		{
			return new MelvitoWebBrowserSite(this);
		}

		/// <summary>
		/// Standard COM result codes returned by the site methods.
		/// </summary>
		static class HResult
		{
			public const int S_OK = 0;
			public const int E_NOINTERFACE = unchecked((int)0x80004002);
			public const int INET_E_DEFAULT_ACTION = unchecked((int)0x800C0011);
		}
		class MelvitoWebBrowserSite : WebBrowserSite, COMIServiceProvider, COMIInternetSecurityManager
		{
			static readonly Guid IInternetSecurityManagerClsid = new Guid("79eac9ee-baf9-11ce-8c82-00aa004ba90b");
			static readonly Guid IInternetHostSecurityManagerClsid = new Guid("3af280b6-cb3f-11d0-891e-00c04fb6bfc4");
			static readonly Guid IInternetSecurityManagerExClsid = new Guid("F164EDF1-CC7C-4f0d-9A94-34222625C393");

			public MelvitoWebBrowserSite(WebBrowser host) : base(host)
			{
			}

			int COMIServiceProvider.QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
			{
				if (guidService == IInternetSecurityManagerClsid)
				{
					// Queries this site's own IUnknown for riid, so the caller gets whichever
					// implemented interface it asked for, such as the security manager below.
					return Marshal.QueryInterface(Marshal.GetIUnknownForObject(this), ref riid, out ppvObject);
				}
				// For any other service the out pointer is set to zero before E_NOINTERFACE is
				// returned.
				ppvObject = IntPtr.Zero;
				return HResult.E_NOINTERFACE;
			}

			int COMIInternetSecurityManager.SetSecuritySite(IntPtr pSite)
			{
				return HResult.INET_E_DEFAULT_ACTION;
			}

			int COMIInternetSecurityManager.GetSecuritySite(IntPtr pSite)
			{
				return HResult.INET_E_DEFAULT_ACTION;
			}

			int COMIInternetSecurityManager.MapUrlToZone(string pwszUrl, ref uint pdwZone, uint dwFlags)
			{
				return HResult.INET_E_DEFAULT_ACTION;
			}

			int COMIInternetSecurityManager.GetSecurityId(string pwszUrl, byte[] pbSecurityId, ref uint pcbSecurityId, uint dwReserved)
			{
				return HResult.INET_E_DEFAULT_ACTION;
			}

			int COMIInternetSecurityManager.ProcessUrlAction(string pwszUrl, uint dwAction, IntPtr pPolicy, uint cbPolicy, byte pContext, uint cbContext, uint dwFlags, uint dwReserved)
			{
				return HResult.INET_E_DEFAULT_ACTION;
			}

			int COMIInternetSecurityManager.QueryCustomPolicy(string pwszUrl, ref Guid guidKey, ref byte ppPolicy, ref uint pcbPolicy, ref byte pContext, uint cbContext, uint dwReserved)
			{
				return HResult.INET_E_DEFAULT_ACTION;
			}

			int COMIInternetSecurityManager.SetZoneMapping(uint dwZone, string lpszPattern, uint dwFlags)
			{
				return HResult.INET_E_DEFAULT_ACTION;
			}

			int COMIInternetSecurityManager.GetZoneMappings(uint dwZone, out IEnumString ppenumString, uint dwFlags)
			{
				// The out parameter must be assigned even though the default action is requested.
				ppenumString = null;
				return HResult.INET_E_DEFAULT_ACTION;
			}
		}
	}
}
