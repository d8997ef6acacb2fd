/*
 * Finds out which IIS generation is installed and manages web applications for it. No value is
 * cached: every check reads the registry or the metabase again. The version in InetStp decides
 * which branch a caller uses. The IIS5Or6 methods find a site by its description under W3SVC and
 * work on its Root node through ADSI. The IIS7 methods run appcmd.exe with quoted arguments and
 * treat its exit code as success or failure. Both branches find an application's site by comparing
 * physical folders with samePath.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// IIS detection and web application handling. The IIS version and components and the ASP.NET
    /// registration are read from the registry keys IIS and ASP.NET write; web applications go
    /// through the metabase (ADSI, IIS 5/6) or IIS's command line tool appcmd.exe (IIS 7 and later).
    /// </summary>
    public static class IISHelper
    {
        private const string InetStpKey = @"SOFTWARE\Microsoft\InetStp";
        private const string ASPNET40Key = @"SOFTWARE\Microsoft\ASP.NET\4.0.30319.0";
        private const string ASPNET40Isapi = @"v4.0.30319\aspnet_isapi.dll";
        private const string MetabaseW3SVC = "IIS://localhost/W3SVC";

        private static int installedVersion
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InetStpKey))
                {
                    // Read on every call. Example: MajorVersion 10 gives 10, so IsInstalledIIS7 is
                    // true and IsInstalledIIS6 is false. A missing key gives 0, and then every
                    // IsInstalled method and IsWebModuleInstalled return false.
                    return key == null ? 0 : Convert.ToInt32(key.GetValue("MajorVersion", 0));
                }
            }
        }

        public static bool IsInstalledIIS5()
        {
            return installedVersion == 5;
        }

        public static bool IsInstalledIIS6()
        {
            return installedVersion == 6;
        }

        public static bool IsInstalledIIS7()
        {
            return installedVersion >= 7;
        }

        public static bool IsWebModuleInstalled()
        {
            return installedVersion > 0;
        }

        /// <summary>The IIS 6 Metabase Compatibility component of IIS 7 and later.</summary>
        public static bool IsIIS6ManagementCompatibility()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InetStpKey + @"\Components"))
            {
                // The component counts only when Components\Metabase holds 1. A missing key or
                // value gives false.
                return key != null && Convert.ToInt32(key.GetValue("Metabase", 0)) == 1;
            }
        }

        private static bool isASPNET40Registered(RegistryView view)
        {
            // OpenBaseKey with an explicit view reads the 32-bit or 64-bit registry whatever the
            // process's bitness; Default follows the process.
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (RegistryKey key = machine.OpenSubKey(ASPNET40Key))
            {
                // Only whether the version key exists matters; its values are not read.
                return key != null;
            }
        }

        public static bool IsASPNET40RegisteredIIS5()
        {
            // The IIS 5 and IIS 6 checks both use the process's own registry view.
            return IsInstalledIIS5() && isASPNET40Registered(RegistryView.Default);
        }

        public static bool IsASPNET40RegisteredIIS6()
        {
            return IsInstalledIIS6() && isASPNET40Registered(RegistryView.Default);
        }

        /// <summary>x64Mode looks at the 64-bit framework registration.</summary>
        public static bool IsASPNET40InstalledIIS7(bool x64Mode)
        {
            // Example: a 32-bit process that passes true still reads the 64-bit registration.
            return IsInstalledIIS7() && isASPNET40Registered(x64Mode ? RegistryView.Registry64 : RegistryView.Registry32);
        }

        /// <summary>ASP.NET 4.0 is an allowed web service extension in the metabase.</summary>
        public static bool CheckNETPermissionsIIS6()
        {
            using (var service = new DirectoryEntry(MetabaseW3SVC))
            {
                // Each entry is comma separated with the allow flag first. Only entries that start
                // with "1," and name the 4.0 ISAPI dll count, so a prohibited entry starting with
                // 0 does not.
                return service.Properties["WebSvcExtRestrictionList"].Cast<string>()
                    .Any(e => e.StartsWith("1,") && e.IndexOf(ASPNET40Isapi, StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        /// <summary>ASP.NET 4.0 is allowed in the ISAPI and CGI restrictions.</summary>
        public static bool CheckNET40PermissionsIIS7()
        {
            // appcmd prints the section as XML. If appcmd fails, the call throws first; output
            // that is not a single XML element makes XElement.Parse throw.
            XElement section = XElement.Parse(appcmd("list", "config", "/section:system.webServer/security/isapiCgiRestriction"));
            // An add element whose allowed attribute is missing or is anything other than exactly
            // "true" does not count.
            return section.Descendants("add").Any(e => (string)e.Attribute("allowed") == "true"
                && ((string)e.Attribute("path") ?? "").IndexOf(ASPNET40Isapi, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>The metabase entry of the web site whose description is webSite.</summary>
        private static DirectoryEntry site(string webSite)
        {
            using (var service = new DirectoryEntry(MetabaseW3SVC))
            {
                // Children that don't match are disposed as the loop goes. The matching one is
                // returned undisposed, and the caller then owns it.
                foreach (DirectoryEntry entry in service.Children)
                {
                    // The description is compared exactly, case included, and the first matching
                    // site wins.
                    if (entry.SchemaClassName == "IIsWebServer" && (string)entry.Properties["ServerComment"].Value == webSite)
                    {
                        return entry;
                    }
                    entry.Dispose();
                }
            }
            // Reached only when no site has that description. So every method built on site throws
            // for an unknown site instead of returning a default.
            throw new InvalidOperationException("Web site not found: " + webSite);
        }

        private static DirectoryEntry siteRoot(string webSite)
        {
            using (DirectoryEntry entry = site(webSite))
            {
                return new DirectoryEntry(entry.Path + "/Root");
            }
        }

        /// <summary>Creates the application in a new folder under the site's root; returns the folder.</summary>
        public static string CreateApplicationIIS5Or6(string webSite, string applicationName, string defaultDocument)
        {
            using (DirectoryEntry root = siteRoot(webSite))
            {
                // The folder goes under the root's Path property. Example: root C:\Inetpub\wwwroot
                // and name App give C:\Inetpub\wwwroot\App.
                string folder = Path.Combine((string)root.Properties["Path"].Value, applicationName);
                Directory.CreateDirectory(folder);
                using (DirectoryEntry application = root.Children.Add(applicationName, "IIsWebVirtualDir"))
                {
                    application.Properties["Path"].Value = folder;
                    application.Properties["AppFriendlyName"].Value = applicationName;
                    application.Properties["DefaultDoc"].Value = defaultDocument;
                    // The virtual directory must be committed before AppCreate can turn it into an
                    // application; true asks for an in-process application.
                    application.CommitChanges();
                    application.Invoke("AppCreate", true);
                }
                return folder;
            }
        }

        public static void DestroyApplicationIIS5Or6(string webSite, string applicationName)
        {
            using (DirectoryEntry root = siteRoot(webSite))
            using (DirectoryEntry application = root.Children.Find(applicationName, "IIsWebVirtualDir"))
            {
                // AppDelete removes the application settings first; then the node is removed and
                // the root is committed. The folder on disk is kept. Find throws if the
                // application does not exist.
                application.Invoke("AppDelete");
                root.Children.Remove(application);
                root.CommitChanges();
            }
        }

        public static bool ApplicationExistsIIS5Or6(string webSite, string applicationName)
        {
            using (DirectoryEntry root = siteRoot(webSite))
            {
                // Checks the metabase path Root/applicationName. An unknown site still throws,
                // from site.
                return DirectoryEntry.Exists(root.Path + "/" + applicationName);
            }
        }

        public static string GetApplicationPhysicalPath(string webSite, string applicationName)
        {
            // A missing application gives "", but a missing site throws.
            if (!ApplicationExistsIIS5Or6(webSite, applicationName))
            {
                return string.Empty;
            }
            using (DirectoryEntry root = siteRoot(webSite))
            using (var application = new DirectoryEntry(root.Path + "/" + applicationName))
            {
                return (string)application.Properties["Path"].Value ?? string.Empty;
            }
        }

        /// <summary>Site of the application named so whose folder is the given one, or "".</summary>
        public static string GetSiteForAppPhysicalPathIIS5orIIS6(string physicalPath, string applicationName)
        {
            // samePath is false for an empty path, so sites without the application never match.
            // physicalPath must be a valid path once a candidate is compared.
            return GetSitesIIS5or6().FirstOrDefault(s => samePath(GetApplicationPhysicalPath(s, applicationName), physicalPath)) ?? string.Empty;
        }

        public static List<string> GetSitesIIS5or6()
        {
            var sites = new List<string>();
            using (var service = new DirectoryEntry(MetabaseW3SVC))
            {
                foreach (DirectoryEntry entry in service.Children)
                {
                    if (entry.SchemaClassName == "IIsWebServer")
                    {
                        // ServerComment is the site description that site later matches on.
                        sites.Add((string)entry.Properties["ServerComment"].Value);
                    }
                    entry.Dispose();
                }
            }
            return sites;
        }

        /// <summary>
        /// Runs appcmd.exe from the folder IIS is installed in (InetStp InstallPath, usually
        /// %windir%\system32\inetsrv) and returns what it prints; a failure throws.
        /// </summary>
        private static string appcmd(params string[] arguments)
        {
            string output;
            int exitCode = appcmd(out output, arguments);
            if (exitCode != 0)
            {
                // The message holds the command and its trimmed output, so the exception shows
                // what failed.
                throw new InvalidOperationException("appcmd " + string.Join(" ", arguments) + " failed (" + exitCode + "): " + output.Trim());
            }
            return output;
        }

        private static int appcmd(out string output, params string[] arguments)
        {
            // InstallPath must exist. Without it, Path.Combine gets null and throws before appcmd
            // starts.
            string installPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + InetStpKey, "InstallPath", null);
            // Each argument is wrapped in double quotes: ("list", "site", "/text:name") becomes
            // "list" "site" "/text:name". A site name with spaces therefore stays one argument,
            // and values inside an argument use single quotes.
            var info = new ProcessStartInfo(Path.Combine(installPath, "appcmd.exe"), string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(info))
            {
                // The output is read to the end before WaitForExit, so a full output pipe cannot
                // stall the child while this waits. Standard error is not redirected, so it never
                // appears in output.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static List<string> lines(string output)
        {
            // Splitting on both CR and LF and dropping empty entries turns CRLF output into one
            // entry per line with no blank ones.
            return output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static bool samePath(string path, string other)
        {
            // Both paths are made absolute, stripped of trailing separators and compared ignoring
            // case, so C:\Web\App\ matches c:\web\app. An empty path gives false before other is
            // looked at.
            return path.Length > 0 && string.Equals(Path.GetFullPath(path).TrimEnd('\\', '/'), Path.GetFullPath(other).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Creates the application in a new folder under the site's root.</summary>
        public static void CreateApplicationIIS7(string webSite, string applicationName)
        {
            // list vdir "Site/" gives the site's root folder, which may contain variables such as
            // %SystemDrive%; they are expanded before use.
            string root = Environment.ExpandEnvironmentVariables(appcmd("list", "vdir", webSite + "/", "/text:physicalPath").Trim());
            string folder = Path.Combine(root, applicationName);
            Directory.CreateDirectory(folder);
            // The folder is created first, so the new application points at a directory that
            // exists.
            appcmd("add", "app", "/site.name:" + webSite, "/path:/" + applicationName, "/physicalPath:" + folder);
        }

        public static void SetupApplicationDefaultDocument(string webSite, string applicationName, string defaultDocument)
        {
            // /+files adds the document to the defaultDocument collection at the application's
            // level. If appcmd fails, the call throws.
            appcmd("set", "config", webSite + "/" + applicationName, "/section:defaultDocument", "/enabled:true", "/+files.[value='" + defaultDocument + "']");
        }

        public static void DestroyApplicationIIS7(string webSite, string applicationName)
        {
            appcmd("delete", "app", webSite + "/" + applicationName);
        }

        public static bool ApplicationExistsIIS7(string webSite, string applicationName)
        {
            string output;
            // Any non-zero exit counts as "absent", whatever appcmd's reason.
            return appcmd(out output, "list", "app", webSite + "/" + applicationName) == 0;
        }

        public static string GetApplicationPhysicalPathIIS7(string webSite, string applicationName)
        {
            string output;
            // The vdir "Site/App/" is the application's root. A non-zero exit gives "" instead of
            // throwing.
            return appcmd(out output, "list", "vdir", webSite + "/" + applicationName + "/", "/text:physicalPath") == 0
                ? Environment.ExpandEnvironmentVariables(output.Trim())
                : string.Empty;
        }

        /// <summary>Site of the application named so whose folder is the given one, or "".</summary>
        public static string GetSiteForAppPhysicalPathIIS7(string physicalPath, string applicationName)
        {
            // list app with /path filters across all sites and prints one site name per line; the
            // first site whose folder matches wins.
            return lines(appcmd("list", "app", "/path:/" + applicationName, "/text:site.name"))
                .FirstOrDefault(s => samePath(GetApplicationPhysicalPathIIS7(s, applicationName), physicalPath)) ?? string.Empty;
        }

        public static List<string> GetSitesIIS7()
        {
            // appcmd prints one site name per line, and lines turns that into the list.
            return lines(appcmd("list", "site", "/text:name"));
        }
    }
}
