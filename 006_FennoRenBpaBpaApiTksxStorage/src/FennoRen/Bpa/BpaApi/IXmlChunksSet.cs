/*
 * Defines conversion of an entry chunks set, together with a user-data number, into one XML
 * element.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    interface IXmlChunksSet
    {
        XElement ToXElement(IEntryChunksSet chunksSet, uint userData);
    }
}
