/*
 * Backs a change-password dialog for the session's current user. The OK command runs Save, which
 * stores the encrypted new password on the user record, checks length and confirmation, and
 * updates the user. Only after that succeeds is the authentication service given the new password,
 * both password fields cleared, OnSaved raised and Close invoked. Failures are reported through
 * the ShowMessage delegate instead of being thrown. ValidateOldPassword separately checks
 * credentials by attempting a login to the session's server.
 */
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Input;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BPAClientServices.Model
{
    public sealed class ChangePasswordModel : INotifyPropertyChanged, IChangePasswordModel
    {
        /// <summary>
        /// Supplied by the caller to show a message, caption and icon; if it is left null, warnings
        /// are dropped but Save still reports failure.
        /// </summary>
        public Func<string, string, MessageBoxImage, MessageBoxResult> ShowMessage;
        private readonly IUser _user;
        private readonly Action<IUser> _update;
        private readonly IPasswordEncryption _passwordEncryption;
        private readonly IAuthenticationService _authenticationService;
        private readonly IBpaSession _session;

        public ICommand CmdClosing { get; }

        public ICommand CmdClosed { get; }

        public ICommand CmdOK { get; }

        public ICommand CmdClose { get; }

        public Action Close { get; set; }

        public event EventHandler OnClosed;
        public event EventHandler OnSaved;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Title => "Change Password";
        public string TitleDisplayName => Title;

        public object Icon { get; }

        public SecureString Password { get; set; }

        public SecureString ConfirmPassword { get; set; }

        public string Name
        {
            get => _user.NativeUser.Name;
            set
            {
                if (_user.NativeUser.Name != value)
                {
                    _user.NativeUser.Name = value;
                    OnPropertyChanged();
                }
            }
        }

        public ChangePasswordModel(IBpaSession session, IPasswordEncryption passwordEncryption,
            IAuthenticationService authenticationService)
        {
            // FindResource throws if the key is not found, so the application resources must
            // define this icon.
            Icon = Application.Current.FindResource("PasswordChangeWhiteIcon");

            // The lambda ignores its argument and updates the _user field, which it reads only
            // when invoked, so assigning _user further down the constructor is fine.
            _update = user =>
            {
                _user.Update();
            };

            _passwordEncryption = passwordEncryption;
            _authenticationService = authenticationService;
            _session = session;

            _user = session.CurrentUser;

            CmdClosed = CreateCommand(CommandClosed);
            CmdClosing = CreateCommand<CancelEventArgs>(CommandClosing);

            CmdClose = CreateCommand(CommandClose);
            CmdOK = CreateCommand(CommandOk);
        }

        private void CommandClose()
        {
            Close?.Invoke();
        }

        private void CommandClosing(CancelEventArgs args)
        {
            switch (OnChangedCancelResult.Ignore)
            {
                case OnChangedCancelResult.Save:
                    {
                        args.Cancel = !Save();
                        break;
                    }
                case OnChangedCancelResult.Cancel:
                    {
                        args.Cancel = true;
                        break;
                    }
            }
        }

        private void CommandOk()
        {
            if (Save())
                Close?.Invoke();
        }

        private void CommandClosed()
        {
            OnClosed?.Invoke(this, EventArgs.Empty);
        }

        private static ICommand CreateCommand<T>(Action<T> cb, Predicate<T> canExecute)
        {
            return new RelayCommand<T>(cb, canExecute);
        }

        private static ICommand CreateCommand<T>(Action<T> cb)
        {
            return new RelayCommand<T>(cb, _ => true);
        }

        private static ICommand CreateCommand(Action cb, Func<bool> canExecute)
        {
            // Adapts a parameterless action and predicate to RelayCommand<object>, discarding the
            // command parameter.
            return new RelayCommand<object>(_ => cb.Invoke(), _ => canExecute.Invoke());
        }

        private static ICommand CreateCommand(Action cb)
        {
            return CreateCommand(cb, () => true);
        }

        private bool Save()
        {
            try
            {
                _user.NativeUser.Password = _passwordEncryption.Encrypt(Password);

                // Only the first error is shown. With a null Password both the length error and
                // the mismatch error are collected, and the length one is displayed.
                ICollection<string> validateErrors = ValidateNewPassword();
                if (validateErrors.Any())
                {
                    InternalShowWarningMessage(validateErrors.First());
                    return false;
                }

                // Exceptions from encryption, validation or the update are caught below, shown as
                // warnings, and make Save return false.
                _update?.Invoke(_user);
            }
            catch (Exception ex)
            {
                InternalShowWarningMessage(ex.Message);

                return false;
            }

            // Reached only after the user update succeeds. Because both fields are cleared
            // afterwards, pressing OK again without re-entering the password fails validation as
            // too short.
            _authenticationService.UpdatePassword(Password);
            Password = null;
            ConfirmPassword = null;

            OnSaved?.Invoke(this, EventArgs.Empty);

            return true;
        }

        public bool ValidateOldPassword(string userName, SecureString securePassword)
        {
            return Login(userName, securePassword, _session.ServerMeta.HostName);
        }

        private static bool Login(string userName, SecureString securePassword, string server)
        {
            // A null securePassword makes this call throw before the try block, so the exception
            // propagates instead of returning false.
            IntPtr unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
            try
            {
                // The connection is disposed at once: a non-null result only shows that the
                // credentials were accepted, and any exception counts as a failed login.
                using (var connect = ConnectionOperations.LoginBPA(server, userName, Marshal.PtrToStringUni(unmanagedString)))
                {
                    return connect != null;
                }
            }
            catch (Exception _)
            {
                return false;
            }
            finally
            {
                // Zeroes the unmanaged copy of the password before freeing it, whether the login
                // succeeded or threw.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        public ICollection<string> ValidatePassword()
        {
            List<string> validateErrors = new List<string>();

            // Null counts as too short, and the else-if yields at most one length error. With a
            // minimum of 8, a 5-character password gets the minimum message, 127 characters pass,
            // and 128 get the maximum message.
            if (Password == null || Password.Length < MinPasswordLength)
                validateErrors.Add($"Password must be at least {MinPasswordLength} characters long");
            else if (Password.Length > MaxPasswordLength)
                validateErrors.Add($"Password must be less than {MaxPasswordLength} characters long");

            return validateErrors;
        }

        public ICollection<string> ValidateNewPassword()
        {
            List<string> validateErrors = new List<string>();

            if (Password == null || Password.Length < MinPasswordLength)
                validateErrors.Add($"Password must be at least {MinPasswordLength} characters long");
            else if (Password.Length > MaxPasswordLength)
                validateErrors.Add($"Password must be less than {MaxPasswordLength} characters long");

            // Equal lengths are checked first, then the two SecureStrings are compared through
            // their encrypted forms rather than as plain text; a null on either side counts as a
            // mismatch.
            if (Password == null
                || ConfirmPassword == null
                || Password.Length != ConfirmPassword.Length
                || _passwordEncryption.Encrypt(Password) != _passwordEncryption.Encrypt(ConfirmPassword))
                validateErrors.Add("The password does not match the confirmed password");

            return validateErrors;
        }

        public int MaxUserNameLength => 127;
        public int MaxEmailLength => 127;
        public int MaxDomainLength => 127;

        /// <summary>
        /// Read from OemService on each access rather than stored.
        /// </summary>
        public int MinPasswordLength => OemService.Instance.MinimumPasswordLength;
        public int MaxPasswordLength => 127;

        private void InternalShowWarningMessage(string message)
        {
            ShowMessage?.Invoke(message, Title, MessageBoxImage.Warning);
        }
    }
}
