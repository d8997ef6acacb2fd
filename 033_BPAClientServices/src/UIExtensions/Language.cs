/*
 * Turns a key into its localised text through a resolver that is built once, on first use, from a
 * library found through a registry path. Any failure, whether while building the resolver or while
 * calling it, leaves the key unchanged.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace BPAClientServices.UIExtensions
{
    /// <summary>
    /// Resolves hash strings (keys of localised texts) through the product's language library
    /// (iwtsmcpp.dll beside the program named by OEMEXEPath); without the library a hash string
    /// is shown as it stands.
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// Lazy in its default mode runs the registry lookup and assembly load at most once, even
        /// across threads, and the process then reuses the chosen resolver (identity or library
        /// call).
        /// </summary>
        private static readonly Lazy<Func<string, string>> Resolver = new Lazy<Func<string, string>>(CreateResolver);

        public static string TranslateHashString(this string hashString)
        {
            if (string.IsNullOrEmpty(hashString))
                return hashString;
            try
            {
                // A null from the library, or any exception from the call, falls back to the key
                // itself.
                return Resolver.Value(hashString) ?? hashString;
            }
            catch (Exception)
            {
                return hashString;
            }
        }

        /// <summary>
        /// Each early return and the catch yield the identity resolver, so a missing key, value or
        /// library file turns translation into a no-op.
        /// </summary>
        private static Func<string, string> CreateResolver()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Allador Software\TaskCentre"))
                {
                    var exePath = key?.GetValue("OEMEXEPath") as string;
                    if (string.IsNullOrEmpty(exePath))
                        return s => s;
                    var library = Path.Combine(Path.GetDirectoryName(exePath), "iwtsmcpp.dll");
                    if (!File.Exists(library))
                        return s => s;
                    var type = Assembly.LoadFrom(library).GetType("Allador.Utils.LanguageProvider");
                    var provider = Activator.CreateInstance(type);
                    var method = type.GetMethod("GetHashString", new[] { typeof(string) });
                    // The provider instance and method are captured once, so each later lookup
                    // costs one reflection invoke.
                    return s => (string)method.Invoke(provider, new object[] { s });
                }
            }
            catch (Exception)
            {
                return s => s;
            }
        }
    }
}
