// Stand-in for IIS's command line tool appcmd.exe (%windir%\system32\inetsrv; outside the
// project), working on the configuration kept by IisStandIn. Understands:
//   appcmd list site [/text:name]
//   appcmd list app [<site>/<app>] [/site.name:<site>] [/path:/<app>] [/text:site.name]
//   appcmd list vdir <site>/[<app>/] [/text:physicalPath]
//   appcmd add app /site.name:<site> /path:/<app> /physicalPath:<folder>
//   appcmd delete app <site>/<app>
//   appcmd set config <site>/<app> /section:defaultDocument [/enabled:true] /+files.[value='<document>']
//   appcmd list config /section:system.webServer/security/isapiCgiRestriction
// Like appcmd it prints "ERROR ( message:... )" and exits with 1 when an object is missing or a
// request fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace StandIns
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string identifier = args.Skip(2).FirstOrDefault(a => !a.StartsWith("/"));
            var options = args.Skip(2).Where(a => a.StartsWith("/") && a.Contains(':'))
                .ToDictionary(a => a.Substring(1, a.IndexOf(':') - 1).ToLowerInvariant(), a => a.Substring(a.IndexOf(':') + 1));
            string text;
            options.TryGetValue("text", out text);
            try
            {
                switch ((args.Length > 1 ? args[0] + " " + args[1] : "").ToLowerInvariant())
                {
                    case "list site":
                        foreach (string site in IisStandIn.Sites())
                        {
                            Console.WriteLine(text == "name" ? site : "SITE \"" + site + "\"");
                        }
                        return 0;
                    case "list app":
                        return listApps(identifier, options, text);
                    case "list vdir":
                        return listVdir(identifier, text);
                    case "add app":
                        IisStandIn.AddApp(options["site.name"], options["path"], options["physicalpath"]);
                        Console.WriteLine("APP object \"" + options["site.name"] + options["path"] + "\" added");
                        return 0;
                    case "delete app":
                        string[] app = find(identifier);
                        IisStandIn.DeleteApp(app[0], app[1]);
                        Console.WriteLine("APP object \"" + identifier + "\" deleted");
                        return 0;
                    case "set config":
                        string[] target = find(identifier);
                        string add = args.Single(a => a.StartsWith("/+files.[value='"));
                        IisStandIn.AddDefaultDocument(target[0], target[1], add.Substring(16, add.Length - 18));
                        Console.WriteLine("Applied configuration changes to section \"system.webServer/defaultDocument\" for \"MACHINE/WEBROOT/APPHOST/" + identifier + "\"");
                        return 0;
                    case "list config":
                        Console.WriteLine("<system.webServer>\n  <security>\n    <isapiCgiRestriction>");
                        foreach (string[] restriction in IisStandIn.Restrictions())
                        {
                            Console.WriteLine("      <add path=\"" + SecurityElement.Escape(restriction[0]) + "\" allowed=\"" + restriction[1] + "\" />");
                        }
                        Console.WriteLine("    </isapiCgiRestriction>\n  </security>\n</system.webServer>");
                        return 0;
                }
                throw new InvalidOperationException("The verb or object is not supported.");
            }
            catch (Exception exception) when (exception is InvalidOperationException || exception is KeyNotFoundException)
            {
                Console.WriteLine("ERROR ( message:" + exception.Message + " )");
                return 1;
            }
        }

        /// <summary>The application "site/app" as site, path, folder, default documents.</summary>
        private static string[] find(string identifier)
        {
            int slash = (identifier ?? "").IndexOf('/');
            string[] app = slash < 0 ? null : IisStandIn.App(identifier.Substring(0, slash), identifier.Substring(slash));
            if (app == null)
            {
                throw new InvalidOperationException("Cannot find APP object with identifier \"" + identifier + "\".");
            }
            return app;
        }

        private static int listApps(string identifier, Dictionary<string, string> options, string text)
        {
            List<string[]> apps = identifier == null ? IisStandIn.Apps() : new List<string[]> { find(identifier) };
            string site, path;
            if (options.TryGetValue("site.name", out site))
            {
                apps = apps.Where(a => a[0] == site).ToList();
            }
            if (options.TryGetValue("path", out path))
            {
                apps = apps.Where(a => string.Equals(a[1], path, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            foreach (string[] app in apps)
            {
                Console.WriteLine(text == "site.name" ? app[0] : "APP \"" + app[0] + app[1] + "\"");
            }
            return 0;
        }

        private static int listVdir(string identifier, string text)
        {
            string[] parts = (identifier ?? "").TrimEnd('/').Split(new[] { '/' }, 2);
            string folder = parts.Length == 1 ? IisStandIn.SiteRoot(parts[0]) : IisStandIn.App(parts[0], "/" + parts[1])?[2];
            if (folder == null)
            {
                throw new InvalidOperationException("Cannot find VDIR object with identifier \"" + identifier + "\".");
            }
            Console.WriteLine(text == "physicalPath" ? folder : "VDIR \"" + identifier + "\" (physicalPath:" + folder + ")");
            return 0;
        }
    }
}
