/*
 * Mirrors a text box's current selection into its bound event log entry view model whenever the
 * selection changes, so the view model always holds what the user has highlighted.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using BPAClientControl.BPAViewModel.Components;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates{
    /// <summary>
    /// Interaction logic for EventLogEntry.xaml
    /// </summary>
    public partial class EventLogEntry : ResourceDictionary  {
        public void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox box)) return;
            var vm = box.DataContext as EventLogEntryModel;
            if (vm != null)
            {
                // Runs on every selection change, so clearing the selection overwrites the stored
                // text with the empty string.
                vm.SelectedText = box.SelectedText;
            }
        }
	}
}
