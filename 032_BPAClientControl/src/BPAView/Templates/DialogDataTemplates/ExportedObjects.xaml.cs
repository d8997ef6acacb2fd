/*
 * Toggles the selected flag of the exported item behind a tree node when the mouse button is
 * released over it.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using BPAClientServices.Model;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates{
    /// <summary>
    /// Interaction logic for ExportObjects.xaml
    /// </summary>
    public partial class ExportedObjects : ResourceDictionary {

        public void OnMouseUp(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem item)
            {
                var vm = item.DataContext as ExportedItem;
                vm.Selected = !vm.Selected;
                // Marks the event handled so enclosing tree items reached by the bubbling event do
                // not toggle their own items as well.
                e.Handled = true;
            }
        }

    }
}
