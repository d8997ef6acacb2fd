/*
 * Turns an entry id into a context string made of the hex scope, the type name and the hex id,
 * joined by hyphens and uppercased.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class VariableContext
    {
        public string FromEntryId(IEntryId entryId)
        {
            string context = ((int)entryId.Scope).ToString("X4") + "-" + entryId.Type.ToString() + "-" + entryId.Id.ToString("X4");
            // Drops the character at index 18; a string shorter than 19 characters makes Remove
            // throw ArgumentOutOfRangeException.
            var ucContext = context.ToUpper().Remove(18, 1);
            return ucContext;
        }
    }
}
