// Stand-in for the IIS web server (outside the project: the Configurator detects IIS 5/6/7 and
// ASP.NET 4.0, and creates and removes web applications). The state is the text file
// <state>/iis/iis.txt ($TC_STANDIN_STATE or ~/.tc-standins), one "key=value" a line:
//   version=7                 installed IIS major version (absent: no IIS)
//   aspnet40=1                ASP.NET 4.0 registered
//   permissions=1             .NET folder permissions set
//   iis6compat=1              IIS 6 management compatibility installed
//   site=<name>|<root folder> a web site
//   app=<site>|<app>|<folder>|<default document>   a web application
// New applications get the folder <site root>/<app>. Compiled into MeltaTor.Shared (043).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandIns
{
    public static class IisStandIn
    {
        public static string StateFile
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("TC_STANDIN_STATE");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tc-standins");
                }
                string folder = Path.Combine(root, "iis");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "iis.txt");
            }
        }

        private static List<string> lines()
        {
            return File.Exists(StateFile) ? File.ReadAllLines(StateFile).Where(l => l.Length > 0).ToList() : new List<string>();
        }

        private static string value(string key)
        {
            string line = lines().FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? null : line.Substring(key.Length + 1);
        }

        public static int InstalledVersion
        {
            get
            {
                int version;
                return int.TryParse(value("version"), out version) ? version : 0;
            }
        }

        public static bool Flag(string key)
        {
            return value(key) == "1";
        }

        public static List<string> Sites()
        {
            return lines().Where(l => l.StartsWith("site=")).Select(l => l.Substring(5).Split('|')[0]).ToList();
        }

        private static string siteRoot(string site)
        {
            string line = lines().FirstOrDefault(l => l.StartsWith("site=") && l.Substring(5).Split('|')[0] == site);
            if (line == null)
            {
                throw new InvalidOperationException("Web site not found: " + site);
            }
            return line.Substring(5).Split('|')[1];
        }

        private static string[] app(string site, string name)
        {
            string line = lines().FirstOrDefault(l => l.StartsWith("app=") && appMatches(l, site, name));
            return line == null ? null : line.Substring(4).Split('|');
        }

        private static bool appMatches(string line, string site, string name)
        {
            string[] parts = line.Substring(4).Split('|');
            return parts[0] == site && string.Equals(parts[1], name, StringComparison.OrdinalIgnoreCase);
        }

        public static bool AppExists(string site, string name)
        {
            return app(site, name) != null;
        }

        /// <summary>Creates the application and its folder; returns the folder.</summary>
        public static string CreateApp(string site, string name, string defaultDocument)
        {
            if (AppExists(site, name))
            {
                throw new InvalidOperationException("Application already exists: " + site + "/" + name);
            }
            string folder = Path.Combine(siteRoot(site), name);
            Directory.CreateDirectory(folder);
            List<string> all = lines();
            all.Add("app=" + site + "|" + name + "|" + folder + "|" + (defaultDocument ?? ""));
            File.WriteAllLines(StateFile, all);
            return folder;
        }

        public static void SetDefaultDocument(string site, string name, string defaultDocument)
        {
            string[] parts = app(site, name);
            if (parts == null)
            {
                throw new InvalidOperationException("Application not found: " + site + "/" + name);
            }
            List<string> all = lines().Where(l => !(l.StartsWith("app=") && appMatches(l, site, name))).ToList();
            all.Add("app=" + site + "|" + name + "|" + parts[2] + "|" + (defaultDocument ?? ""));
            File.WriteAllLines(StateFile, all);
        }

        public static void DestroyApp(string site, string name)
        {
            List<string> all = lines();
            int removed = all.RemoveAll(l => l.StartsWith("app=") && appMatches(l, site, name));
            if (removed == 0)
            {
                throw new InvalidOperationException("Application not found: " + site + "/" + name);
            }
            File.WriteAllLines(StateFile, all);
        }

        public static string AppFolder(string site, string name)
        {
            string[] parts = app(site, name);
            return parts == null ? string.Empty : parts[2];
        }

        /// <summary>Site of the application named so whose folder is the given one, or "".</summary>
        public static string SiteOfAppFolder(string folder, string name)
        {
            foreach (string line in lines().Where(l => l.StartsWith("app=")))
            {
                string[] parts = line.Substring(4).Split('|');
                if (string.Equals(parts[1], name, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Path.GetFullPath(parts[2]).TrimEnd('/', '\\'), Path.GetFullPath(folder).TrimEnd('/', '\\'), StringComparison.OrdinalIgnoreCase))
                {
                    return parts[0];
                }
            }
            return string.Empty;
        }
    }
}
