/*
 * Code-behind for a password dialog window that loads its XAML and copies the password box's
 * secure password into the bound model each time the text changes.
 */
using System.Windows;
using System.Windows.Controls;
using BPAClientServices.Model;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for SolutionPassword.xaml
    /// </summary>
    public partial class SolutionPassword : Window
    {
        public SolutionPassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DataContext must be a SolutionPassword model, because a direct cast to any other
        /// type throws.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((BPAClientServices.Model.SolutionPassword)DataContext).Password = passwordBox.SecurePassword;
        }
    }
}
