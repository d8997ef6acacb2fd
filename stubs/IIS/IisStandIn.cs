// Stand-in for the IIS web server's configuration (outside the project: the Configurator lists
// web sites and creates and removes web applications through appcmd.exe, see Program.cs). The
// state is the text file <state>/iis/iis.txt ($TC_STANDIN_STATE or ~/.tc-standins), one
// "key=value" a line:
//   site=<name>|<root folder>                                   a web site
//   app=<site>|<path>|<folder>|<default documents, comma-separated>   a web application
//   restriction=<ISAPI or CGI path>|<true or false>             an ISAPI and CGI restriction
// The IIS version, components and ASP.NET registration are registry values the tests seed
// (HKLM\SOFTWARE\Microsoft\InetStp, HKLM\SOFTWARE\Microsoft\ASP.NET\4.0.30319.0).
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

        /// <summary>The fields of every line with the key.</summary>
        private static List<string[]> entries(string key)
        {
            return lines().Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1).Split('|')).ToList();
        }

        public static List<string> Sites()
        {
            return entries("site").Select(s => s[0]).ToList();
        }

        public static string SiteRoot(string site)
        {
            string[] entry = entries("site").FirstOrDefault(s => s[0] == site);
            return entry == null ? null : entry[1];
        }

        /// <summary>Every application as site, path, folder, default documents.</summary>
        public static List<string[]> Apps()
        {
            return entries("app");
        }

        public static string[] App(string site, string path)
        {
            return Apps().FirstOrDefault(a => a[0] == site && string.Equals(a[1], path, StringComparison.OrdinalIgnoreCase));
        }

        public static void AddApp(string site, string path, string folder)
        {
            if (SiteRoot(site) == null)
            {
                throw new InvalidOperationException("Cannot find SITE object with identifier \"" + site + "\".");
            }
            if (App(site, path) != null)
            {
                throw new InvalidOperationException("Cannot add duplicate collection entry of type 'application' with unique key attribute 'path' set to '" + path + "'");
            }
            List<string> all = lines();
            all.Add("app=" + site + "|" + path + "|" + folder + "|");
            File.WriteAllLines(StateFile, all);
        }

        public static void DeleteApp(string site, string path)
        {
            List<string> all = lines();
            all.RemoveAll(l => l.StartsWith("app=") && isApp(l, site, path));
            File.WriteAllLines(StateFile, all);
        }

        public static void AddDefaultDocument(string site, string path, string document)
        {
            string[] app = App(site, path);
            List<string> documents = app[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (documents.Contains(document, StringComparer.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Cannot add duplicate collection entry of type 'add' with unique key attribute 'value' set to '" + document + "'");
            }
            documents.Add(document);
            List<string> all = lines().Select(l => l.StartsWith("app=") && isApp(l, site, path)
                ? "app=" + site + "|" + app[1] + "|" + app[2] + "|" + string.Join(",", documents) : l).ToList();
            File.WriteAllLines(StateFile, all);
        }

        private static bool isApp(string line, string site, string path)
        {
            string[] parts = line.Substring(4).Split('|');
            return parts[0] == site && string.Equals(parts[1], path, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Every ISAPI and CGI restriction as path, allowed.</summary>
        public static List<string[]> Restrictions()
        {
            return entries("restriction");
        }
    }
}
