/*
 * Finds a free name by testing numbered variants against the existing names with a comparer the
 * caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Picks a name not yet taken: the base name itself, else "base (2)", "base (3)", ...
    /// </summary>
    internal static class NameService
    {
        public static string GenerateUniqueName(string baseName, IEnumerable<string> existingNames,
            Func<string, string, bool> isSameName)
        {
            // The names are read once because they are checked again for every candidate.
            var taken = existingNames.ToList();
            bool IsFree(string candidate) => !taken.Any(existing => isSameName(existing, candidate));
            if (IsFree(baseName))
                return baseName;
            // If "Step" and "Step (2)" are taken, the result is "Step (3)"; the loop ends only
            // when a free candidate is found.
            for (var i = 2; ; i++)
            {
                var candidate = $"{baseName} ({i})";
                if (IsFree(candidate))
                    return candidate;
            }
        }
    }
}
