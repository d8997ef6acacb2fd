/*
 * Defines building an entry header wrapper from its raw XML header element.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ISpecializedEntryHeaderFactory
    {
        IEntryHeader NewEntryHeader(XElement entryHeaderElement);
    }
}
