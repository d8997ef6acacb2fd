/*
 * Defines an entry file. It lists all config-store entries or those under an ancestor or parent,
 * writes an entry's XML content under a parent, and deletes subtrees. It also issues sequence ids
 * per scope and type, checks existence, and offers Flush and Close.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxFile
    {
        IEnumerable<ITksxEntryLazyData> AllConfigStoreEntries();

        IEnumerable<ITksxEntryLazyData> ListByAncestor(IEntryId parentId);

        IEnumerable<ITksxEntryLazyData> ListByParent(IEntryId parentId);

        /// <summary>
        /// When the lookup fields are omitted they default to null, so implementations must accept
        /// a missing dictionary.
        /// </summary>
        void Write(
            IEntryId entryId, 
            IEntryId parentId, 
            XElement innerContent, 
            Dictionary<string, IBase64EncodedString> entryLookupFields = default);

        void DeleteTree(IEntryId entryId);

        uint NextSequenceId(EntryScopeEnum scope, System.Guid type);

        bool Exists(IEntryId entryId);

        void Close();

        void Flush();
    }
}
