/*
 * Supplies a language DLL when the runtime cannot find a resources assembly. Setup hooks the
 * domain's AssemblyResolve event. For any requested name containing ".resources", the handler
 * loads "inlang" plus the current UI culture's two-letter code from the setup folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace TaskCentre_Installer_Console.Helpers
{
    /// <summary>
    /// Use in the main EXE AppDomain.
    /// </summary>
    public static class LanguageProvider
    {
        public static void Setup(AppDomain domain)
        {
            // Must be called before resources are first needed, since only failed loads that
            // happen afterwards reach the handler.
            domain.AssemblyResolve += GetLanguageDll;
        }

        private static Assembly GetLanguageDll(object sender, System.ResolveEventArgs args)
        {
            if (!ResourceRequired(args.Name))
            {
                return null;
            }

            string culture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            // Example: UI culture fr-FR gives "inlangfr.dll".
            string name = string.Format("inlang{0}.dll", culture);
            string path = Path.Combine(InstallationHelper.SetupFolder, name);
            Assembly result = null;
            if (File.Exists(path))
            {
                try
                {
                    // Returning null, as happens for a missing file or a load error, lets the
                    // runtime continue as if nothing was found.
                    result = Assembly.LoadFrom(path);
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    result = null;
                }
            }
            else
            {
                return null;
            }
            return result;
        }

        private static bool ResourceRequired(string name)
        {
            return name.Contains(".resources");
        }
    }
}
