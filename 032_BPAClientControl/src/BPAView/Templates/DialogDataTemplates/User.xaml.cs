/*
 * Code-behind for a user configuration dialog with a password box and a confirmation box, each
 * running the same placeholder cycle. OnApplyTemplate writes the placeholder and waits for focus.
 * Focus clears the box and starts copying its secure password to the bound SystemUserConfig.
 * Leaving a box empty stops the copying and restores the placeholder. The two boxes use separate
 * handlers and subscriptions, so the state of one never affects the other. Closing and Closed
 * events are passed on to model commands, and keyboard and focus events show or hide a caps lock
 * tip through Common.
 */
using System.Windows;
using System.Windows.Input;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for User.xaml
    /// </summary>
    public partial class User : Window
    {
        public User()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Both boxes share this placeholder, which is null when the DataContext is not a
        /// SystemUserConfig.
        /// </summary>
        private string PasswordPlaceholder => GetModel()?.PasswordPlaceholder;

        private void HandlePasswordLostFocus(object sender, RoutedEventArgs e)
        {
            // if no password then set to placeholder
            if (passwordBox.SecurePassword.Length == 0)
            {
                // avoid recursion
                passwordBox.PasswordChanged -= Password_Changed;

                // The placeholder is written while Password_Changed is detached, so the model
                // keeps the value from the last change instead of receiving the placeholder.
                passwordBox.Password = PasswordPlaceholder;

                // allow focus to wipe password
                passwordBox.GotFocus += HandlePasswordGotFocus;
            }
        }

        private void HandleConfirmPasswordLostFocus(object sender, RoutedEventArgs e)
        {
            // if no password then set to placeholder
            if (confirmPasswordBox.SecurePassword.Length == 0)
            {
                // avoid recursion
                confirmPasswordBox.PasswordChanged -= ConfirmPassword_Changed;

                // As with the password box, this placeholder write leaves the model's
                // ConfirmPassword untouched.
                confirmPasswordBox.Password = PasswordPlaceholder;

                // allow focus to wipe password
                confirmPasswordBox.GotFocus += HandleConfirmPasswordGotFocus;
            }
        }

        private void HandlePasswordGotFocus(object sender, RoutedEventArgs e)
        {
            // The box is cleared before Password_Changed is attached, so wiping the placeholder
            // causes no model update. GotFocus is then detached, so later focus keeps typed text.
            passwordBox.Password = "";
            passwordBox.GotFocus -= HandlePasswordGotFocus;

            passwordBox.LostFocus += HandlePasswordLostFocus;
            passwordBox.PasswordChanged += Password_Changed;
        }

        private void HandleConfirmPasswordGotFocus(object sender, RoutedEventArgs e)
        {
            confirmPasswordBox.Password = "";
            confirmPasswordBox.GotFocus -= HandleConfirmPasswordGotFocus;

            confirmPasswordBox.LostFocus += HandleConfirmPasswordLostFocus;
            confirmPasswordBox.PasswordChanged += ConfirmPassword_Changed;
        }

        /// <summary>
        /// Runs after the template is applied, so both boxes exist here. Each box starts by showing
        /// the placeholder with only its GotFocus handler attached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            passwordBox.Password = PasswordPlaceholder;
            passwordBox.GotFocus += HandlePasswordGotFocus;

            confirmPasswordBox.Password = PasswordPlaceholder;
            confirmPasswordBox.GotFocus += HandleConfirmPasswordGotFocus;
        }

        private BPAClientServices.Model.SystemUserConfig GetModel()
        {
            return DataContext as BPAClientServices.Model.SystemUserConfig;
        }

        /// <summary>
        /// The CancelEventArgs is passed as the command parameter, so the model's closing command
        /// can set Cancel to keep the window open. A missing model or command skips the call.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var model = DataContext as BPAClientServices.Model.SystemUserConfig;
            model?.CmdClosing?.Execute(e);

        }

        /// <summary>
        /// Runs after the window has closed. Like Window_Closing, it does nothing when there is no
        /// model or no command.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            var model = DataContext as BPAClientServices.Model.SystemUserConfig;
            model?.CmdClosed?.Execute(e);
        }

        /// <summary>
        /// Attached only from a focus until an empty box loses focus, so typed text reaches the
        /// model but placeholder writes do not.
        /// </summary>
        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            var model = DataContext as BPAClientServices.Model.SystemUserConfig;
            model.Password = passwordBox.SecurePassword;
        }

        /// <summary>
        /// Mirrors Password_Changed for the confirmation box, feeding ConfirmPassword so the model
        /// holds both values.
        /// </summary>
        private void ConfirmPassword_Changed(object sender, RoutedEventArgs e)
        {
            var model = DataContext as BPAClientServices.Model.SystemUserConfig;
            model.ConfirmPassword = confirmPasswordBox.SecurePassword;
        }

        /// <summary>
        /// Gaining keyboard focus and pressing keys show or refresh the caps lock tip (true).
        /// </summary>
        private void PasswordBox_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        /// <summary>
        /// Losing keyboard or logical focus hides the tip (false), for both boxes.
        /// </summary>
        private void PasswordBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }

        private void PasswordBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void ConfirmPasswordBox_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void ConfirmPasswordBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }

        private void ConfirmPasswordBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void PasswordBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }

        private void ConfirmPasswordBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }
    }
}
