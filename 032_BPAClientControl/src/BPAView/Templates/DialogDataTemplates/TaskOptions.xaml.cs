/*
 * Code-behind for a task options dialog that shows a placeholder in its password box until the box
 * gets focus, then sends the typed password to the bound model's impersonated password.
 * OnApplyTemplate fills in the placeholder and waits for focus. Getting focus clears the box and
 * starts sending changes to the model. Losing focus with an empty box stops sending changes and
 * puts the placeholder back, so the next focus clears it again.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;
using BPAClientServices;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for TaskOptions.xaml
    /// </summary>
    public partial class TaskOptions : Window
    {
        /// <summary>
        /// Null when the DataContext is not a TaskOptions model.
        /// </summary>
        private string PasswordPlaceholder => GetModel()?.PasswordPlaceholder;

        private void HandlePasswordLostFocus(object sender, RoutedEventArgs e)
        {
            // if no password then set to placeholder
            if (PasswordBox.SecurePassword.Length == 0)
            {
                // avoid recursion
                PasswordBox.PasswordChanged -= Password_Changed;

                // The placeholder is written while Password_Changed is detached, so the model
                // keeps whatever value it last received.
                PasswordBox.Password = PasswordPlaceholder;

                // allow focus to wipe password
                PasswordBox.GotFocus += HandlePasswordGotFocus;
            }
        }

        private void HandlePasswordGotFocus(object sender, RoutedEventArgs e)
        {
            // The box is cleared before Password_Changed is attached, so wiping the placeholder
            // never reaches the model.
            PasswordBox.Password = "";
            PasswordBox.GotFocus -= HandlePasswordGotFocus;

            PasswordBox.LostFocus += HandlePasswordLostFocus;
            PasswordBox.PasswordChanged += Password_Changed;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PasswordBox.Password = PasswordPlaceholder;
            PasswordBox.GotFocus += HandlePasswordGotFocus;
        }

        private BPAClientServices.Model.TaskOptions GetModel()
        {
            return DataContext as BPAClientServices.Model.TaskOptions;
        }

        public TaskOptions()
        {
            InitializeComponent();
        }

        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            var model = DataContext as BPAClientServices.Model.TaskOptions;
            model.ImpersonatedPassword = PasswordBox.SecurePassword;
        }
    }
}
