using System.Drawing;
using System.Windows.Forms;

namespace ElvoRia
{
    public static class TreeViewExtensions
    {
        /// <summary>A right click selects the node under the mouse, so its menu acts on it.</summary>
        public static void RightClickSelect(this TreeView tree, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            var node = tree.GetNodeAt(e.Location);
            if (node != null) tree.SelectedNode = node;
        }

        /// <summary>
        /// Draws the selected node highlighted even when the tree has no focus; the node being
        /// renamed is drawn as usual.
        /// </summary>
        public static void DrawAlwaysHighlighted(this TreeView tree, DrawTreeNodeEventArgs e, TreeNode editedNode)
        {
            if ((e.State & TreeNodeStates.Selected) == 0 || e.Node == editedNode || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                return;
            }
            e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? tree.Font, e.Bounds, SystemColors.HighlightText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
