using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Extensions
{
    /// <summary>
    /// Helpers shared by the view models: list checks and merges, and visual tree search.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// True when the list has items and every one of them is a <typeparamref name="T"/>.
        /// </summary>
        public static bool AreAllItemsOfType<T>(this IList list)
        {
            return list != null && list.Count > 0 && list.Cast<object>().All(i => i is T);
        }

        /// <summary>
        /// Brings <paramref name="target"/> in line with <paramref name="source"/>, matching items
        /// by key: items of the target whose key is gone are removed, source items whose key is
        /// new are added; items present in both are kept as they are. Returns true when the target
        /// changed.
        /// </summary>
        public static bool Merge<T>(this IList<T> target, IList<T> source, Func<T, object> key)
        {
            var changed = false;
            var sourceKeys = new HashSet<object>(source.Select(key));
            for (var i = target.Count - 1; i >= 0; i--)
            {
                if (!sourceKeys.Contains(key(target[i])))
                {
                    target.RemoveAt(i);
                    changed = true;
                }
            }
            var targetKeys = new HashSet<object>(target.Select(key));
            foreach (var item in source)
            {
                if (targetKeys.Add(key(item)))
                {
                    target.Add(item);
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// True when the server keeps connections for tools with this configuration class id.
        /// </summary>
        public static bool IsProviderSupported(this IGlobalConnectionXmls connections, Guid configClsid)
        {
            return connections.ConnectionXmlProviderInfos.Any(p => p.RelatedProviderConfigCLSID == configClsid);
        }

        /// <summary>
        /// True when at least one connection is stored for the tools with this configuration class
        /// id.
        /// </summary>
        public static bool HasAnyConnection(this IGlobalConnectionXmls connections, Guid configClsid)
        {
            return connections.ConnectionXmlProviderInfos
                .Where(p => p.RelatedProviderConfigCLSID == configClsid)
                .Any(p => connections.All(p.RelatedProviderGlobalCLSID).Any());
        }

        /// <summary>
        /// Walks up the visual tree to the nearest parent of type <typeparamref name="T"/>.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var current = child;
            while (current != null)
            {
                if (current is T found)
                    return found;
                current = current is Visual || current is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }
    }
}
