/*
 * Code-behind for a maintenance window that starts DoMaintenance on its MaintenanceModel as soon
 * as the window loads, and that closes through the model's Close delegate when the toolbar button
 * is clicked.
 */
using BPAClientServices.Model;
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for Maintenance.xaml
    /// </summary>
    public partial class Maintenance : Window
    {
        public Maintenance()
        {
            InitializeComponent();
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must be a MaintenanceModel before the Loaded event fires.
            var model = this.DataContext as MaintenanceModel;
            model.DoMaintenance();
        }

        private void ToolBarImageButton_Click(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as MaintenanceModel;
            model.Close();
        }
    }
}
