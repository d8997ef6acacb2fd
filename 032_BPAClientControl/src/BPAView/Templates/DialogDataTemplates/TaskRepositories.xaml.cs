/*
 * Code-behind for a repositories dialog whose OK button sets DialogResult to true, which closes a
 * window opened with ShowDialog and reports acceptance to the caller.
 */
using System.Windows;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for TaskRepositories.xaml
    /// </summary>
    public partial class TaskRepositories : Window
    {
        public TaskRepositories()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
