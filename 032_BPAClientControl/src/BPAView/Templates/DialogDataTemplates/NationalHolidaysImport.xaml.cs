/*
 * Dialog for choosing which national holiday groups to import. It copies the list's selection into
 * the model's SelectedGroups on every change.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using BPAClientServices.Model;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for NationalHolidaysImport.xaml
    /// </summary>
    public partial class NationalHolidaysImport : Window
    {
        public NationalHolidaysImport()
        {
            InitializeComponent();
        }

        private void selected_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = DataContext as NationalHolidaysImportModel;
            if (model == null)
                return;

            // Clearing first keeps SelectedGroups equal to the current selection without
            // duplicates; deselecting one of three groups leaves two.
            model.SelectedGroups.Clear();
            // Each item is cast to string, so the list must hold strings.
            foreach (string selectedGroup in selected.SelectedItems)
            {
                model.SelectedGroups.Add(selectedGroup);
            }
        }
    }
}
