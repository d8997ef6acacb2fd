using System.Collections.Generic;
using StandIns;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// IIS detection and web application handling for IIS 5/6 (metabase) and IIS 7 (applicationHost)
    /// alike. The web server itself is the stand-in in stubs/IIS.
    /// </summary>
    public static class IISHelper
    {
        public static bool IsInstalledIIS5()
        {
            return IisStandIn.InstalledVersion == 5;
        }

        public static bool IsInstalledIIS6()
        {
            return IisStandIn.InstalledVersion == 6;
        }

        public static bool IsInstalledIIS7()
        {
            return IisStandIn.InstalledVersion >= 7;
        }

        public static bool IsWebModuleInstalled()
        {
            return IisStandIn.InstalledVersion > 0;
        }

        public static bool IsIIS6ManagementCompatibility()
        {
            return IisStandIn.Flag("iis6compat");
        }

        public static bool IsASPNET40RegisteredIIS5()
        {
            return IsInstalledIIS5() && IisStandIn.Flag("aspnet40");
        }

        public static bool IsASPNET40RegisteredIIS6()
        {
            return IsInstalledIIS6() && IisStandIn.Flag("aspnet40");
        }

        /// <summary>x64Mode looks at the 64-bit framework registration; the stand-in has one.</summary>
        public static bool IsASPNET40InstalledIIS7(bool x64Mode)
        {
            return IsInstalledIIS7() && IisStandIn.Flag("aspnet40");
        }

        public static bool CheckNETPermissionsIIS6()
        {
            return IisStandIn.Flag("permissions");
        }

        public static bool CheckNET40PermissionsIIS7()
        {
            return IisStandIn.Flag("permissions");
        }

        public static string CreateApplicationIIS5Or6(string webSite, string applicationName, string defaultDocument)
        {
            return IisStandIn.CreateApp(webSite, applicationName, defaultDocument);
        }

        public static void CreateApplicationIIS7(string webSite, string applicationName)
        {
            IisStandIn.CreateApp(webSite, applicationName, null);
        }

        public static void SetupApplicationDefaultDocument(string webSite, string applicationName, string defaultDocument)
        {
            IisStandIn.SetDefaultDocument(webSite, applicationName, defaultDocument);
        }

        public static void DestroyApplicationIIS5Or6(string webSite, string applicationName)
        {
            IisStandIn.DestroyApp(webSite, applicationName);
        }

        public static void DestroyApplicationIIS7(string webSite, string applicationName)
        {
            IisStandIn.DestroyApp(webSite, applicationName);
        }

        public static bool ApplicationExistsIIS5Or6(string webSite, string applicationName)
        {
            return IisStandIn.AppExists(webSite, applicationName);
        }

        public static bool ApplicationExistsIIS7(string webSite, string applicationName)
        {
            return IisStandIn.AppExists(webSite, applicationName);
        }

        public static string GetApplicationPhysicalPath(string webSite, string applicationName)
        {
            return IisStandIn.AppFolder(webSite, applicationName);
        }

        public static string GetApplicationPhysicalPathIIS7(string webSite, string applicationName)
        {
            return IisStandIn.AppFolder(webSite, applicationName);
        }

        public static string GetSiteForAppPhysicalPathIIS5orIIS6(string physicalPath, string applicationName)
        {
            return IisStandIn.SiteOfAppFolder(physicalPath, applicationName);
        }

        public static string GetSiteForAppPhysicalPathIIS7(string physicalPath, string applicationName)
        {
            return IisStandIn.SiteOfAppFolder(physicalPath, applicationName);
        }

        public static List<string> GetSitesIIS5or6()
        {
            return IisStandIn.Sites();
        }

        public static List<string> GetSitesIIS7()
        {
            return IisStandIn.Sites();
        }
    }
}
