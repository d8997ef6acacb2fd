/*
 * Declares a factory delegate that assembles an add-entry procedure. It takes engine settings,
 * headers, a content store, and functions that map an element to its next or previous entry
 * header.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxFileAddEntryProcedure AddEntryProcedureFactory(
        ITksxEngineSettings tksxSpecificSettings,
        ITksxHeaders tksxHeaders,
        IEntryContentStore entryContentStore,
        System.Func<XElement, IEntryHeader> getNextEntryHeader,
        System.Func<XElement, IEntryHeader> getPreviousEntryHeader);
}
