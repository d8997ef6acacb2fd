/*
 * View model for an SMTP settings dialog: it holds server, port, security and authentication
 * fields, keeps dependent flags in step, and raises PropertyChanged so bound controls can enable
 * or hide areas. The authentication kind is one int matching AuthType; AuthenticationType and the
 * IsWindowsAuth, IsPlainAuth and IsOAuth2 views all read and write that same field. Commands
 * validate the fields before calling the OnOk, OnTest and related callbacks. For OAuth2, Authorise
 * runs a sign-in through OAuth2CCW and stores the access and refresh tokens in the session's
 * TokenManager under a fixed GUID and connection name.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Common;
using BPAClientServices.Model.Workspace.Internal;
using MessageBox = System.Windows.MessageBox;
using OAuth2Statuses = OAuth2CCW.Statuses;

namespace BPAClientServices.Model
{
    public class SystemOptionsSmtpModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Connection name under which OAuth2 tokens are stored, paired with _systemOptionsGuid in
        /// AddTokensToTokenManager.
        /// </summary>
        private const string SmtpServerConfiguration = "SMTPServerConfiguration";
        private readonly IBpaSession _session;
        private readonly IBpaMessageBoxWrapper _bpaMessageBoxWrapper;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member's name when none is passed; the setters
        /// pass names explicitly so one change can refresh several derived properties.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null) => 
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public string Server { get; set; }

        #region Authentication

        /// <summary>
        /// User details apply only when authentication is on and the type is anything other than
        /// Windows.
        /// </summary>
        public bool SmtpAuthenticateUserDetailsArea => this.Authenticate && !this.IsWindowsAuth;

        private bool _authenticate;

        public bool Authenticate
        {
            get => _authenticate;
            set
            {
                // Each derived flag that reads Authenticate is notified too, so bindings on them
                // refresh when authentication is switched on or off.
                if (_authenticate == value) return;
                _authenticate = value;
                OnPropertyChanged(nameof(Authenticate));
                OnPropertyChanged(nameof(EnableAuthArea));
                OnPropertyChanged(nameof(RequireSecureSmtpEnabled));
                OnPropertyChanged(nameof(Authenticated));
                OnPropertyChanged(nameof(SmtpAuthenticateUserDetailsArea));
            }
        }

        /// <summary>
        /// Mirrors Authenticate and is notified from its setter.
        /// </summary>
        public bool EnableAuthArea => Authenticate;

        public bool PasswordDomainArea => IsPlainAuth;

        public bool OAuth2Area => IsOAuth2;

        private int _authenticationType;

        /// <summary>
        /// Holds an AuthType value as an int, e.g. 2 selects OAuth2; the Is* properties below all
        /// read this one field.
        /// </summary>
        public int AuthenticationType
        {
            get => _authenticationType;
            set
            {
                if (_authenticationType == value) return;
                _authenticationType = value;
                // OAuth2 forces both secure-SMTP flags on by writing their backing fields
                // directly, bypassing UseSecureSmtp's setter; the notifications below then refresh
                // them.
                if (IsOAuth2)
                {
                    _useSecureSmtp = true;
                    _requireSecureSmtp = true;
                }
                OnPropertyChanged(nameof(AuthenticationType));
                OnPropertyChanged(nameof(IsWindowsAuth));
                OnPropertyChanged(nameof(IsPlainAuth));
                OnPropertyChanged(nameof(IsOAuth2));
                OnPropertyChanged(nameof(UseSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtpEnabled));
                OnPropertyChanged(nameof(PasswordDomainArea));
                OnPropertyChanged(nameof(OAuth2Area));
                OnPropertyChanged(nameof(SmtpAuthenticateUserDetailsArea));
                OnPropertyChanged(nameof(Authenticated));
            }
        }

        public bool IsWindowsAuth
        {
            get => (_authenticationType == (int)AuthType.Windows);
            set
            {
                // Writes the shared type field directly, so the AuthenticationType setter and its
                // OAuth2 handling are not run.
                if (IsWindowsAuth == value) return;
                _authenticationType = ((int)AuthType.Windows);
                OnPropertyChanged(nameof(IsWindowsAuth));
                OnPropertyChanged(nameof(UseSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtpEnabled));
                OnPropertyChanged(nameof(PasswordDomainArea));
                OnPropertyChanged(nameof(OAuth2Area));
                OnPropertyChanged(nameof(SmtpAuthenticateUserDetailsArea));
                OnPropertyChanged(nameof(Authenticated));
            }
        }

        public bool IsPlainAuth
        {
            get => (_authenticationType == (int)AuthType.Plain);
            set
            {
                if (IsPlainAuth == value) return;
                _authenticationType = ((int)AuthType.Plain);
                OnPropertyChanged(nameof(IsPlainAuth));
                OnPropertyChanged(nameof(UseSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtpEnabled));
                OnPropertyChanged(nameof(PasswordDomainArea));
                OnPropertyChanged(nameof(OAuth2Area));
                OnPropertyChanged(nameof(SmtpAuthenticateUserDetailsArea));
                OnPropertyChanged(nameof(Authenticated));
            }
        }

        public bool IsOAuth2
        {
            get => (_authenticationType == (int)AuthType.OAuth2);
            set
            {
                if (IsOAuth2 == value) return;
                _authenticationType = ((int)AuthType.OAuth2);
                // Choosing OAuth2 turns on both secure-SMTP flags through their backing fields,
                // matching the AuthenticationType setter.
                _useSecureSmtp = true;
                _requireSecureSmtp = true;
                OnPropertyChanged(nameof(IsOAuth2));
                OnPropertyChanged(nameof(UseSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtpEnabled));
                OnPropertyChanged(nameof(PasswordDomainArea));
                OnPropertyChanged(nameof(OAuth2Area));
                OnPropertyChanged(nameof(SmtpAuthenticateUserDetailsArea));
                OnPropertyChanged(nameof(Authenticated));
            }
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }

        public bool AbortIfAuthNotSupported { get; set; }

        public bool AbortIfAuthFailed { get; set; }

        #endregion Authentication

        #region SMTP

        private bool _useSecureSmtp;

        public bool UseSecureSmtp
        {
            get => _useSecureSmtp;
            set
            {
                if (_useSecureSmtp == value) return;
                _useSecureSmtp = value;
                // Turning secure SMTP off also clears RequireSecureSmtp; turning it on leaves the
                // requirement as it was.
                if (!value) _requireSecureSmtp = false;
                OnPropertyChanged(nameof(UseSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtp));
                OnPropertyChanged(nameof(RequireSecureSmtpEnabled));
            }
        }

        private bool _requireSecureSmtp;

        public bool RequireSecureSmtp
        {
            get => _requireSecureSmtp;
            set
            {
                if (_requireSecureSmtp == value) return;
                _requireSecureSmtp = value;
                OnPropertyChanged(nameof(RequireSecureSmtp));
            }
        }

        /// <summary>
        /// The require option is editable only while secure SMTP is in use.
        /// </summary>
        public bool RequireSecureSmtpEnabled => UseSecureSmtp;

        public int Port { get; set; }

        public bool SendPlainTextUsingHTML { get; set; }

        public bool EncodeSubject { get; set; }

        #endregion

        /// <summary>
        /// Status of the last OAuth2 sign-in, set by Authorise; Authenticated also reads it.
        /// </summary>
        private OAuth2Statuses.AuthenticationStatus _authenticationStatus;

        public OAuth2Statuses.AuthenticationStatus AuthenticationStatus
        {
            get => _authenticationStatus;
            set
            {
                if (_authenticationStatus == value) return;
                _authenticationStatus = value;
                OnPropertyChanged(nameof(AuthenticationStatus));
            }
        }

        private string _authenticationStatusText;

        public string AuthenticationStatusText
        {
            get => _authenticationStatusText;
            set
            {
                if (_authenticationStatusText == value) return;
                _authenticationStatusText = value;
                OnPropertyChanged(nameof(AuthenticationStatusText));
            }
        }

        private bool _authenticated;

        public bool Authenticated
        {
            // True unless authentication is on, the type is OAuth2, and neither the stored flag
            // nor the status says authenticated; e.g. Plain auth always reads true, while OAuth2
            // with status Authenticating and the flag false reads false.
            get => !_authenticate || (!IsOAuth2 || _authenticated || (IsOAuth2 && AuthenticationStatus == OAuth2Statuses.AuthenticationStatus.Authenticated));
            set
            {
                bool newValue = !_authenticate || (!IsOAuth2 || value || (IsOAuth2 && AuthenticationStatus == OAuth2Statuses.AuthenticationStatus.Authenticated));
                if (_authenticated == newValue) return;
                _authenticated = value;
                OnPropertyChanged(nameof(Authenticated));
            }
        }

        #region Actions

        /// <summary>
        /// Callbacks assigned from outside; each command checks for null, so an unset callback is
        /// skipped.
        /// </summary>
        public Action OnClose { get; set; }

        public Action OnOk { get; set; }

        public Action OnTest { get; set; }

        public Action OnTestSuccess { get; set; }

        public Action<Exception> OnTestError { get; set; }

        public Action OnShowAddressBookUi { get; set; }

        /// <summary>
        /// Runs the same Authorise flow as CmdOAuth2Authorise, but directly on the calling thread,
        /// discarding its result and returning null.
        /// </summary>
        public Action OnOAuth2Authorise()
        {
            Authorise();
            return null;
        }

        #endregion

        public ICommand CmdOK { get; }

        public ICommand CmdClose { get; }

        public ICommand CmdTest { get; }

        public ICommand CmdAddressBook { get; }

        public ICommand CmdOAuth2Authorise { get; }
        /// <summary>
        /// Fixed identifier that, together with SmtpServerConfiguration, keys the stored OAuth2
        /// tokens.
        /// </summary>
        private readonly Guid _systemOptionsGuid = new Guid("233ED170-BF8C-4D00-A923-01848AB7C389");

        public SystemOptionsSmtpModel(IBpaSession session, IBpaMessageBoxWrapper bpaMessageBoxWrapper)
        {
            this._session = session;
            this._bpaMessageBoxWrapper = bpaMessageBoxWrapper;

            // A failed field check stops here; otherwise OnOk runs and then OnClose.
            CmdOK = new RelayCommand(
                () =>
                {
                    if (!FieldsValid()) return;
                    OnOk?.Invoke();
                    OnClose?.Invoke();
                });
            CmdClose = new RelayCommand(
                () =>
                {
                    OnClose?.Invoke();
                });
            // Exceptions from OnTest or OnTestSuccess are passed to OnTestError instead of
            // propagating; OnTestSuccess runs only if OnTest returned without throwing.
            CmdTest = new RelayCommand(
                () =>
                {
                    if (!FieldsValid()) return;
                    try
                    {
                        OnTest?.Invoke();
                        OnTestSuccess?.Invoke();
                    }
                    catch (Exception e)
                    {
                        OnTestError?.Invoke(e);
                    }
                });
            CmdAddressBook = new RelayCommand(
                () =>
                {
                    OnShowAddressBookUi?.Invoke();
                });
            // Dispatcher.Invoke blocks until Authorise has finished on the application's
            // dispatcher thread.
            this.CmdOAuth2Authorise = new RelayCommand(
                () =>
                {
                    var app = Application.Current;
                    var dispatcher = app.Dispatcher;
                    //this fixes weird UI issues with authentication window brought to front after action has processed.
                    dispatcher?.Invoke(() => Authorise());
                });
        }

        /// <summary>
        /// Shared by OK, Test and Authorise: a server is always required, and a username too when
        /// authentication is on with a non-Windows type; the first failure shows one warning and
        /// returns false.
        /// </summary>
        private bool FieldsValid()
        {
            if (string.IsNullOrEmpty(Server))
            {
                ShowWarning("An SMTP server must be specified");
                return false;
            }
            if (Authenticate && !IsWindowsAuth && string.IsNullOrEmpty(Username))
            {
                ShowWarning("A username must be specified");
                return false;
            }
            return true;
        }

        private void ShowWarning(string message)
        {
            // Uses the main window's title as caption and the window as owner; both are null when
            // there is no Application or main window.
            _bpaMessageBoxWrapper.Show(Application.Current?.MainWindow?.Title,
                                       message,
                                       MessageBoxButton.OK,
                                       MessageBoxImage.Exclamation,
                                       Application.Current?.MainWindow);
        }

        /// <summary>
        /// Runs the OAuth2 sign-in and returns whether tokens were stored. Status is set to
        /// Authenticating before the sign-in call and to that call's result after it; every failure
        /// path sets Authenticated to false.
        /// </summary>
        private bool Authorise()
        {
            if(!FieldsValid())
            {
                Authenticated = false;
                OnPropertyChanged(nameof(Authenticated));
                return false;
            }
            var oauth2Connection = new OAuth2CCW.OAuth2Connection();
            this.AuthenticationStatus = OAuth2Statuses.AuthenticationStatus.Authenticating;
            OnPropertyChanged(nameof(AuthenticationStatus));
            this.AuthenticationStatus = oauth2Connection.Authorise(OAuth2Properties.ClientID, OAuth2Properties.AuthEndpoint,
                OAuth2Properties.TokenEndpoint, OAuth2Properties.LogoutEndpoint, OAuth2Properties.Scopes, OAuth2Properties.RedirectionURL, Username);
            OnPropertyChanged(nameof(AuthenticationStatus));

            // Any status other than Authenticated ends here without reading tokens.
            if (this.AuthenticationStatus != OAuth2Statuses.AuthenticationStatus.Authenticated)
            {
                Authenticated = false;
                OnPropertyChanged(nameof(Authenticated));
                return false;
            } 

            var tokens = oauth2Connection.Tokens();
            var accessToken = tokens.AccessToken;
            var refreshToken = tokens.RefreshToken;
            var accessTokenExpiry = tokens.AccessTokenExpiry;

            // Both an access and a refresh token are required; a missing one marks the status
            // Invalid.
            if (string.IsNullOrEmpty(accessToken) || (string.IsNullOrEmpty(refreshToken)))
            {
                this.AuthenticationStatus = OAuth2Statuses.AuthenticationStatus.Invalid;
                OnPropertyChanged(nameof(AuthenticationStatus));
                Authenticated = false;
                OnPropertyChanged(nameof(Authenticated));
                return false;
            }

            // A false result from the token manager also marks the status Invalid.
            var success = AddTokensToTokenManager(_systemOptionsGuid, SmtpServerConfiguration, accessToken, refreshToken, accessTokenExpiry);

            if (!success)
            {
                this.AuthenticationStatus = OAuth2Statuses.AuthenticationStatus.Invalid;
                OnPropertyChanged(nameof(AuthenticationStatus));
                Authenticated = false;
                OnPropertyChanged(nameof(Authenticated));
                return false;
            }
            Authenticated = true;
            OnPropertyChanged(nameof(Authenticated));
            return true;
        }
        /// <summary>
        /// Looks up the session's TokenManager on each call and returns its SetToken result
        /// unchanged.
        /// </summary>
        private bool AddTokensToTokenManager(Guid toolGuid, string connectionId, string accessToken, string refreshToken, DateTime accessTokenExpiry)
        {
            var tokenManager = _session.TokenManager;
            return (tokenManager.SetToken(toolGuid, connectionId, accessToken, refreshToken, accessTokenExpiry));
        }
    }
}
