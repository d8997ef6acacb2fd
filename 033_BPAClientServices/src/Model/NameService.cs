using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Picks a name for a new item that no existing item uses: the base name, or the base name
    /// followed by the first free number from 2.
    /// </summary>
    public static class NameService
    {
        public static string GenerateUniqueName<T>(string baseName, IList<T> items, Func<T, string, bool> hasName)
        {
            if (!items.Any(i => hasName(i, baseName)))
                return baseName;
            for (var n = 2; ; n++)
            {
                var name = baseName + " " + n;
                if (!items.Any(i => hasName(i, name)))
                    return name;
            }
        }

        /// <summary>
        /// Script names cannot hold spaces, so the number is appended directly, from 1.
        /// </summary>
        internal static string GenerateScriptName(string prefix, IEnumerable<string> usedNames)
        {
            var used = new HashSet<string>(usedNames.Where(n => n != null), StringComparer.OrdinalIgnoreCase);
            for (var n = 1; ; n++)
            {
                var name = prefix + n;
                if (!used.Contains(name))
                    return name;
            }
        }
    }

    /// <summary>
    /// Names new formulas Formula1, Formula2, ...
    /// </summary>
    public static class FomulaNameService
    {
        public static string Generate(IEnumerable<ISubroutine> existing)
        {
            return NameService.GenerateScriptName("Formula", existing.Select(s => s.Name));
        }
    }

    /// <summary>
    /// Names new functions Function1, Function2, ...
    /// </summary>
    public static class FunctionNameService
    {
        public static string Generate<T>(IEnumerable<T> existing) where T : ISubroutine
        {
            return NameService.GenerateScriptName("Function", existing.Select(s => s.Name));
        }
    }
}
