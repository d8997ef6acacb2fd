/*
 * Defines a traversal that lists the child XML elements found beneath a given root element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface IBreadthFirstEntriesTraversalStrategy
    {
        IEnumerable<XElement> ListAllChildren(XElement root);
    }
}
