/*
 * Lets a callback review the headers of the import items and cancel the import by setting the ref
 * flag.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate void ImportItemMappingHandler(IEnumerable<IImportItemHeader> entries, ref bool cancelImport);
}
