/*
 * Dialog window for adding a national holiday. OK and Cancel set DialogResult to true or false and
 * close the window.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for NationalHolidaysAdd.xaml
    /// </summary>
    public partial class NationalHolidaysAdd : Window
    {
        public NationalHolidaysAdd()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // A caller using ShowDialog gets this value back, which tells it whether to accept the
            // entered data.
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
