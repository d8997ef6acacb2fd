using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dtl.Shared.DataObjects;

namespace Tool.Shared.Extensions
{
    public static class TreeNodeExtensions
    {
        /// <summary>
        /// The path of a structure tree item as the mappings name destinations: "/Root/Child" for
        /// elements and "/Root/Child/@name" for attributes.
        /// </summary>
        public static string GetSchemaPath(this TreeNode node)
        {
            var parts = new List<string>();
            for (var current = node; current != null; current = current.Parent)
            {
                parts.Insert(0, current is Nodes_and_Elements.Attribute ? "@" + current.Name : current.Name);
            }

            return "/" + string.Join("/", parts);
        }

        /// <summary>
        /// Whether a mapping writes to the item or to anything below it.
        /// </summary>
        public static bool IsNodeMapped(this TreeNode node, Transformation transformation)
        {
            var path = node.GetSchemaPath();
            return transformation.Mappings.Any(m => m.Destination == path || m.Destination.StartsWith(path + "/"));
        }
    }
}
