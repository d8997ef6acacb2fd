/*
 * Lists the direct "entry" children of a root element lazily and in document order. It yields
 * nothing for a null root and never visits deeper descendants.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class BreadthFirstEntriesTraversalStrategy : IBreadthFirstEntriesTraversalStrategy
    {
        /// <inheritdoc />
        public IEnumerable<XElement> ListAllChildren(XElement root)
        {
            if (root == null)
            {
                yield break;
            }
            foreach (var entryElement in root.Elements("entry"))
            {
                yield return entryElement;
            }
        }
    }
}
