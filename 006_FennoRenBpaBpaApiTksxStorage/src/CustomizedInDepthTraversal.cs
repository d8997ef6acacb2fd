/*
 * Walks nested "entry" elements in pre-order and in its exact reverse, using one shared child
 * ordering. Only children with an id take part, and ids with the folder prefix come after the
 * rest. Both walks are lazy and recursive, so each level re-queries and re-sorts its children as
 * it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class CustomizedInDepthTraversal : ICustomizedInDepthTraversal
    {
        /// <inheritdoc />
        public IEnumerable<XElement> InDepthTraversal(
            XElement visitedElement
        )
        {
            if (visitedElement == null)
            {
                yield break;
            }

            var childElements = GetOrderedChildEntries(visitedElement);

            foreach (var element in childElements)
            {
                yield return element;
                // Each entry is yielded before its subtree, so a tree A{A1}, B gives A, A1, B.
                foreach (var childOfElement in InDepthTraversal(element))
                {
                    yield return childOfElement;
                }
            }
        }


        /// <inheritdoc />
        public IEnumerable<XElement> ReversedInDepthTraversal(
            XElement visitedElement
        )
        {
            if (visitedElement == null)
            {
                yield break;
            }

            var childElements = GetOrderedChildEntries(visitedElement);

            foreach (var element in childElements.Reverse())
            {
                // Over the children in reverse, each subtree comes first and then the entry, so
                // the same tree gives B, A1, A: the pre-order backwards.
                foreach (var childOfElement in ReversedInDepthTraversal(element))
                {
                    yield return childOfElement;
                }
                yield return element;
            }
        }

        /// <inheritdoc />
        public IEnumerable<XElement> GetOrderedChildEntries(
            XElement visitedElement
        )
        {
            if (visitedElement == null)
            {
                return Enumerable.Empty<XElement>();
            }

            // OrderBy is stable, so folder-prefixed ids sort after all others while each group
            // keeps its document order; entries without an id are dropped.
            var childElements = visitedElement
                .Elements("entry")
                .Where(e => e.Attribute("id") != null)
                .OrderBy(e => e.Attribute("id").Value.StartsWith("[ET_FOLDER:ETGUID_FOLDER:") ? 2 : 1);
            return childElements;
        }
    }
}
