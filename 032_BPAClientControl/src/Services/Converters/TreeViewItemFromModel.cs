/*
 * Multi-value converter that finds the TreeViewItem for a bound item and returns the list view or
 * the context menu that TreeViewItemViewBehaviour attaches to it, depending on the binding's
 * target type.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BPAClientControl.Services.Behaviours;

namespace BPAClientControl.Services.Converters
{
    internal class TreeViewItemFromModel : IMultiValueConverter
    {
        /// <summary>
        /// Depth-first search through generated containers. Entries that are themselves
        /// ItemsControls are searched directly. Other entries are matched to item by reference, and
        /// their containers are searched in turn. Entries whose container has not been generated,
        /// such as those inside collapsed nodes, are skipped.
        /// </summary>
        private DependencyObject FindViewObjectForItem(ItemsControl parent, object item)
        {
            DependencyObject target = null;

            foreach (var result in parent.Items)
            {
                target = null;
                if (result is ItemsControl)
                {
                    target = FindViewObjectForItem((ItemsControl) result, item);
                    if (target == null)
                        continue;
                    return target;
                }

                var tempItemsCnt = (ItemsControl)parent.ItemContainerGenerator.ContainerFromItem(result);
                if (result == item && parent.ItemContainerGenerator != null)
                    return tempItemsCnt;
                
                if (parent.ItemContainerGenerator != null && tempItemsCnt != null)
                    target = FindViewObjectForItem(tempItemsCnt, item);
                if (target != null)
                    return target;
            }

            return null;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            TreeViewItem item;
            if (values[0] is TreeViewItem)
            {
                item = (TreeViewItem) values[0];
            }
            else
            {
                // When values[0] is a data item, values[1] must be the TreeView to search.
                TreeView tree = (TreeView)values[1];
                item = (TreeViewItem)FindViewObjectForItem(tree, values[0]);
            }

            if (item != null)
            {
                // IsAssignableFrom is true for ViewBase or any of its base types, so a target of
                // type object gets the view, not the context menu.
                if (targetType.IsAssignableFrom(typeof (ViewBase)))
                    return TreeViewItemViewBehaviour.GetListViewView(item);
                else if (targetType.IsAssignableFrom(typeof(ContextMenu)))
                    return TreeViewItemViewBehaviour.GetListViewContextMenu(item);
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
