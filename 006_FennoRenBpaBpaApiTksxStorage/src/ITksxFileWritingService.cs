/*
 * Defines writing an entry's XML data and lookup fields under a new parent id, and deleting an
 * entry's whole tree.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxFileWritingService
    {
        void Write(IEntryId entryId, IEntryId newParentId, XElement entryDataElement, Dictionary<string, IBase64EncodedString> entryLookupFields);

        void DeleteTree(IEntryId entryId);
    }
}
