/*
 * Defines walks over XML entry elements starting from a visited element: an in-depth order, its
 * reversed form, and an ordered list of child entries.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ICustomizedInDepthTraversal
    {
        IEnumerable<XElement> InDepthTraversal(XElement visitedElement);

        IEnumerable<XElement> ReversedInDepthTraversal(XElement visitedElement);

        IEnumerable<XElement> GetOrderedChildEntries(XElement visitedElement);
    }
}
