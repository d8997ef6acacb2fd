/*
 * Change-password dialog that checks the old, new and confirm boxes against a ChangePasswordModel,
 * which it takes from the DataContext on load. Beside each box it shows an ok or error icon, with
 * the errors as a tooltip. OK is enabled only when all three boxes pass. The old password is
 * checked on focus loss, and its errors are kept for the new and confirm handlers. Each check
 * loads the value under test into the model's Password property, so that property serves as
 * scratch space. Close events go to model commands, and the focus and key handlers toggle a
 * caps-lock tip.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Model;
using BPAClientControl.BPAView.Controls;
using BPAClientControl.BPAView.Helpers;
using Syncfusion.Windows.Shared;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    public partial class UserChangePassword : ChromelessWindow
    {
        private ChangePasswordModel _model;
        /// <summary>
        /// Null until the old password has been checked; ValidPasswords treats null as its cue to
        /// run that check first.
        /// </summary>
        private ICollection<string> _oldPasswordErrors;
        private readonly ImageSource _validationOkImage;
        private readonly ImageSource _validationErrorImage;

        /// <summary>
        /// Both icons are fetched once from application resources; a resource that is not an
        /// ImageSource leaves its field null.
        /// </summary>
        public UserChangePassword()
        {
            InitializeComponent();
            var findResourceWrapper = new FindResourceWrapper();
            _validationOkImage = findResourceWrapper.FindResource("ValidationOk") as ImageSource;
            _validationErrorImage = findResourceWrapper.FindResource("ValidationError") as ImageSource;
        }

        private void UserChangePassword_OnLoaded(object sender, RoutedEventArgs e)
        {
            // _model stays null until Loaded fires. The close handlers guard against that with ?.,
            // but the validation paths dereference it directly.
            _model = (ChangePasswordModel)DataContext;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _model?.CmdClosing?.Execute(e);
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            _model?.CmdClosed?.Execute(e);
        }

        private void OldPasswordBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);

            OkButton.IsEnabled = OldPasswordValid(OldPasswordBox.SecurePassword, OldPasswordValidation,
                NewPasswordBox.SecurePassword, NewPasswordValidation, ConfirmNewPasswordBox.SecurePassword, ConfirmNewPasswordValidation);

        }

        /// <summary>
        /// Runs the model's general password rules on the old password first. Only when they pass
        /// does it ask ValidateOldPassword whether the value matches for _model.Name, adding a
        /// mismatch message to the same error collection. Because _oldPasswordErrors is now
        /// non-null, the final ValidPasswords call does not loop back here.
        /// </summary>
        internal bool OldPasswordValid(SecureString oldPasswordSecureString, Image oldPasswordValidation, SecureString newPasswordSecureString,
            Image newPasswordValidation, SecureString confirmNewPasswordSecureString, Image confirmNewPasswordValidation)
        {
            _model.Password = oldPasswordSecureString;
            _oldPasswordErrors = _model.ValidatePassword();
            if (_oldPasswordErrors.Any())
            {
                return ValidPasswords(_oldPasswordErrors, oldPasswordSecureString, oldPasswordValidation,
                    newPasswordSecureString, newPasswordValidation, confirmNewPasswordSecureString,
                    confirmNewPasswordValidation);
            }
            if (!_model.ValidateOldPassword(_model.Name, oldPasswordSecureString))
            {
                _oldPasswordErrors.Add("Password doesn't match current password");
            }
            return ValidPasswords(_oldPasswordErrors, oldPasswordSecureString, oldPasswordValidation, newPasswordSecureString,
                newPasswordValidation, confirmNewPasswordSecureString, confirmNewPasswordValidation);
        }

        private void NewPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Reuses the old-password errors from the last focus loss rather than rechecking the
            // old box on each keystroke.
            OkButton.IsEnabled = ValidPasswords(_oldPasswordErrors, OldPasswordBox.SecurePassword, OldPasswordValidation,
                NewPasswordBox.SecurePassword, NewPasswordValidation, ConfirmNewPasswordBox.SecurePassword, ConfirmNewPasswordValidation);
        }

        private void ConfirmNewPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            OkButton.IsEnabled = ValidPasswords(_oldPasswordErrors, OldPasswordBox.SecurePassword, OldPasswordValidation,
                NewPasswordBox.SecurePassword, NewPasswordValidation, ConfirmNewPasswordBox.SecurePassword, ConfirmNewPasswordValidation);
        }

        /// <summary>
        /// Refreshes all three icons and returns true only if every box passes. Example: the old
        /// box is accepted, the new box holds "abc" and fails a rule, and the confirm box is empty.
        /// The old row shows ok and keeps true; the new row shows the error icon and turns false;
        /// the confirm icon is hidden and also false, so OK stays disabled.
        /// </summary>
        private bool ValidPasswords(ICollection<string> oldPasswordErrors, SecureString oldPasswordSecureString, Image oldPasswordValidation, 
            SecureString newPasswordSecureString, Image newPasswordValidation, SecureString confirmNewPasswordSecureString, Image confirmNewPasswordValidation)
        {
            if (oldPasswordErrors == null)
            {
                // The old password has not been checked yet, so check it now.
                return OldPasswordValid(oldPasswordSecureString, oldPasswordValidation, newPasswordSecureString,
                    newPasswordValidation, confirmNewPasswordSecureString, confirmNewPasswordValidation);
            }
            // The old row starts with valid set to true and blanks allowed, so its icon is always
            // shown and only its recorded errors can fail it.
            var validPassword = ValidPassword(oldPasswordSecureString.Length, oldPasswordValidation, oldPasswordErrors, true, true);

            ICollection<string> newPasswordErrors = new List<string>();

            // An empty new or confirm box is not sent to the model. Its empty error list then
            // meets passwordLength 0 in ValidPassword, which hides the icon and fails the result.
            if (newPasswordSecureString.Length > 0)
            {
                _model.Password = newPasswordSecureString;
                newPasswordErrors = _model.ValidatePassword();
            }

            validPassword = ValidPassword(newPasswordSecureString.Length, newPasswordValidation, newPasswordErrors, validPassword);

            ICollection<string> confimNewPasswordErrors = new List<string>();
            if (confirmNewPasswordSecureString.Length > 0)
            {
                // Password is set to the new value again so that ValidateNewPassword checks the
                // confirmation against it, not against whatever was checked last.
                _model.Password = newPasswordSecureString;
                _model.ConfirmPassword = confirmNewPasswordSecureString;
                confimNewPasswordErrors = _model.ValidateNewPassword();
            }
            validPassword = ValidPassword(confirmNewPasswordSecureString.Length, confirmNewPasswordValidation, confimNewPasswordErrors, validPassword);

            return validPassword;
        }

        /// <summary>
        /// For an empty box, hides the icon and returns false unless blanks are allowed. Otherwise
        /// shows the error icon with the messages joined by line breaks, or the ok icon with no
        /// tooltip. valid is only ever lowered, so callers can chain it through the three rows.
        /// </summary>
        private bool ValidPassword(int passwordLength, Image passwordValidation, ICollection<string> passwordErrors, bool valid, bool oldPasswordAllowsBlank = false)
        {
            if ((passwordLength > 0) | oldPasswordAllowsBlank)
            {
                passwordValidation.Visibility = Visibility.Visible;
                if (passwordErrors.Any())
                {
                    passwordValidation.Source = _validationErrorImage;
                    passwordValidation.ToolTip = string.Join("\r\n", passwordErrors);
                    valid = false;
                }
                else
                {
                    passwordValidation.Source = _validationOkImage;
                    passwordValidation.ToolTip = null;
                }
            }
            else
            {
                passwordValidation.Visibility = Visibility.Hidden;
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Runs the full validation again before saving rather than relying on the button's enabled
        /// state.
        /// </summary>
        private void ButtonOk_OnClick(object sender, RoutedEventArgs e)
        {
            if (ValidPasswords(_oldPasswordErrors, OldPasswordBox.SecurePassword, OldPasswordValidation,
                NewPasswordBox.SecurePassword, NewPasswordValidation, ConfirmNewPasswordBox.SecurePassword, ConfirmNewPasswordValidation))
            {
                _model.Password = NewPasswordBox.SecurePassword;
                _model.ConfirmPassword = ConfirmNewPasswordBox.SecurePassword;
                // Success is shown only when the model reports the password saved.
                var saved = false;
                // The handler is attached only while CmdOK runs, so only an OnSaved raised during
                // the command counts; if CmdOK is null, nothing is shown.
                System.EventHandler onSaved = (s, a) => saved = true;
                _model.OnSaved += onSaved;
                _model.CmdOK?.Execute(e);
                _model.OnSaved -= onSaved;
                if (saved)
                    ShowChangePasswordSuccess();
            }
            else
            {
                // The warning takes the main window's title as its caption, or null when there is
                // no main window.
                BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title, "Passwords invalid", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Alert the user that their password was succesfully changed
        /// </summary>
        private static void ShowChangePasswordSuccess()
        {
            BpaMessageBox.ShowInformation("Change Password", "Password Changed Successfully");
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            _model?.CmdClose?.Execute(e);
        }

        /// <summary>
        /// Any edit to the old password disables OK until the box loses focus and OldPasswordValid
        /// runs again.
        /// </summary>
        private void OldPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            OkButton.IsEnabled = false;
        }

        /// <summary>
        /// Getting focus and key presses show the caps-lock tip for a password box; losing focus
        /// hides it.
        /// </summary>
        private void OldPasswordBox_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void OldPasswordBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }

        private void OldPasswordBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void NewPasswordBox_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void NewPasswordBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }

        private void NewPasswordBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void ConfirmNewPasswordBox_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }

        private void ConfirmNewPasswordBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }

        private void ConfirmNewPasswordBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            Common.HandleCapsLockTip(sender, true);
        }
        
        /// <summary>
        /// Plain LostFocus also hides the tip, alongside the keyboard-focus handler for the same
        /// box.
        /// </summary>
        private void NewPasswordBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }

        private void ConfirmNewPasswordBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Common.HandleCapsLockTip(sender, false);
        }
    }
}
