/*
 * Defines an entry header read from a raw XML element. It exposes an id and a file id, each with a
 * presence check, as well as its parent header and two Base64 lookups.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IEntryHeader EntryHeaderFactory(XElement rawEntryHeaderElement);

    internal interface IEntryHeader
    {
        bool HasId();
        string Id();

        IEntryHeader Parent { get; }

        bool HasFileId();

        string FileId();

        IBase64EncodedString Lookup1();

        IBase64EncodedString Lookup2();
    }
}
