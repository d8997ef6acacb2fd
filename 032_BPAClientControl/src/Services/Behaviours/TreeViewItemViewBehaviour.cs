/*
 * Declares two attached properties with no default metadata: ListViewView, which holds a ViewBase,
 * and ListViewContextMenu, which holds a ContextMenu. The Get methods read them from a
 * TreeViewItem and cast the stored value back to its type, so an unset property comes back as
 * null.
 */
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.Services.Behaviours
{
    public static class TreeViewItemViewBehaviour
    {
        public static readonly DependencyProperty ListViewViewProperty =
        DependencyProperty.RegisterAttached("ListViewView", typeof(ViewBase), typeof(TreeViewItemViewBehaviour));

        public static readonly DependencyProperty ListViewContextMenuProperty =
        DependencyProperty.RegisterAttached("ListViewContextMenu", typeof(ContextMenu), typeof(TreeViewItemViewBehaviour));

        public static ViewBase GetListViewView(TreeViewItem tvi)
        {
            return (ViewBase)(tvi.GetValue(ListViewViewProperty));
        }
        public static void SetListViewView(DependencyProperty tvi, ViewBase Grid)
        {
        }
        public static void SetSelectedTreeViewItem(DependencyProperty tvi, TreeViewItem Grid)
        {
        }
        public static void SetListViewContextMenu(DependencyProperty tvi, ContextMenu Grid)
        {
        }

        /// <summary>
        /// Returns null when no context menu has been attached to the item.
        /// </summary>
        public static ContextMenu GetListViewContextMenu(TreeViewItem tvi)
        {
            return (ContextMenu)(tvi.GetValue(ListViewContextMenuProperty));
        }
    }
}
