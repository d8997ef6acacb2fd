/*
 * Defines conversion of an entry chunks set into XML, returned together with a string-keyed
 * dictionary of Base64-wrapped lookup values.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface IChunksSetToXmlService
    {
        (XElement Xml, System.Collections.Generic.Dictionary<string, IBase64EncodedString> Lookups) ToXml(IEntryChunksSet entryChunksSet);
    }
}
