/*
 * Declares a factory delegate that builds lazy entry data from a header and a function that
 * produces the content.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxEntryLazyData TksxEntryLazyDataFactory(IEntryHeader header, System.Func<XDocument> getContent);
}
