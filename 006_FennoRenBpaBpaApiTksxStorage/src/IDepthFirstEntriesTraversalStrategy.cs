/*
 * Defines listing every element under a root, plus stepping to the previous or next element while
 * a predicate decides which elements to skip.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface IDepthFirstEntriesTraversalStrategy
    {
        IEnumerable<XElement> ListAll(XElement root);

        XElement GetPrevious(XElement element, System.Func<XElement, bool> skipElements);

        XElement GetNext(XElement element, System.Func<XElement, bool> skipElements);
    }
}
