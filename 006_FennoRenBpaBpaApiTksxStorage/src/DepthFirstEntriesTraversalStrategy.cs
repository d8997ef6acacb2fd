/*
 * Moves forward and backward through the entry tree in the injected traversal's pre-order, letting
 * a predicate skip elements. GetNext first scans the element's own children, then climbs through
 * the ancestors, each time scanning only the siblings after the level it came from. GetPrevious
 * climbs the same way but scans earlier siblings in reverse, then offers the ancestor itself. Both
 * return null when the climb passes the root without a match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class DepthFirstEntriesTraversalStrategy : IDepthFirstEntriesTraversalStrategy
    {
        /// <summary>
        /// Uses customized in depth-traversal.
        /// </summary>
        private readonly ICustomizedInDepthTraversal _customizedInDepthTraversal;

        /// <summary>
        /// Cretes a new depth-first (directory based) traversal strategy.
        /// </summary>
        public DepthFirstEntriesTraversalStrategy(
            ICustomizedInDepthTraversal customizedInDepthTraversal
        )
        {
            _customizedInDepthTraversal = customizedInDepthTraversal;
        }

        /// <inheritdoc />
        public IEnumerable<XElement> ListAll(XElement root)
        {
            return _customizedInDepthTraversal.InDepthTraversal(root);
        }

        /// <inheritdoc />
        public XElement GetNext(XElement element, Func<XElement, bool> shouldSkipElement)
        {
            var parent = element;
            XElement currentGuardElement = null;
            for (; parent != null; parent = parent.Parent)
            {
                var entries = _customizedInDepthTraversal.GetOrderedChildEntries(parent);
                var entriesToScan = entries;
                if (currentGuardElement != null)
                {
                    // Resumes after the child the climb came up from; if no sibling has its id,
                    // SkipWhile consumes everything and this level contributes nothing.
                    entriesToScan = entries
                        .SkipWhile(e => e.Id() != currentGuardElement.Id())
                        .Skip(1);
                }
                foreach (var entryElement in entriesToScan)
                {
                    if (!shouldSkipElement(entryElement))
                    {
                        return entryElement;
                    }
                    // A skipped entry's descendants are searched in pre-order, with the entry
                    // itself checked again last; an entry that is not skipped is returned at once
                    // without descending.
                    foreach (var subEntry in _customizedInDepthTraversal.InDepthTraversal(entryElement).Concat(new[] { entryElement }))
                    {
                        if (!shouldSkipElement(subEntry))
                        {
                            return subEntry;
                        }
                    }
                }
                currentGuardElement = parent;
            }
            return null;
        }

        /// <inheritdoc />
        public XElement GetPrevious(XElement element, Func<XElement, bool> shouldSkipElement)
        {
            // element must not be null; for a root element the parent is null, so the loop never
            // runs and null is returned.
            var parent = element.Parent;
            XElement currentGuardElement = element;
            for (; parent != null; parent = parent.Parent)
            {
                // Gives the siblings before the guard, nearest first; TakeWhile keeps all children
                // if none matches the guard id.
                var entries = _customizedInDepthTraversal.GetOrderedChildEntries(parent)
                    .TakeWhile(e => e.Id() != currentGuardElement.Id())
                    .Reverse();
                foreach (var entryElement in entries)
                {
                    foreach (var subEntry in _customizedInDepthTraversal.ReversedInDepthTraversal(entryElement).Concat(new[] { entryElement }))
                    {
                        if (!shouldSkipElement(subEntry))
                        {
                            return subEntry;
                        }
                    }
                }
                // Once every earlier sibling and its subtree has been skipped, the parent itself
                // is the element's predecessor.
                if (!shouldSkipElement(parent))
                {
                    return parent;
                }
                currentGuardElement = parent;
            }
            return null;
        }
    }
}
