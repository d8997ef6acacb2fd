using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;
using BPAClientHost.Services;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.Wrappers;
using FennoRen.Bpa.BpaApi;

namespace BPAClientHost.BPAViewModel
{
    /// <summary>
    /// The login dialog: server, connection type (the product's own account or Windows), user
    /// and password. A successful logon checks that the user may use the client, remembers the
    /// logon, keeps the session and calls <see cref="DataObtained"/>. With "log on
    /// automatically" remembered, the dialog logs on by itself when it opens
    /// (<see cref="LoginTransparentAsync"/>) unless the client was started with ForceLogin.
    /// </summary>
    public class Login : SystemItem
    {
        private readonly ILoginService _loginService;
        private readonly ILoginCredentialsCache _credentialsCache;
        private readonly IPasswordEncryption _passwordEncryption;
        private readonly IClientCredentialsWrapper _credentials;
        private readonly UserSecurity _userSecurity;
        private string _server;
        private LogonType _logonType;
        private bool _specifyCredentials;
        private bool _setDefault;
        private SecureString _password;

        public Login(ILoginService loginService, ILoginCredentialsCache credentialsCache,
            IPasswordEncryption passwordEncryption, IClientCredentialsWrapper credentials, UserSecurity userSecurity)
            : base("Login")
        {
            _loginService = loginService;
            _credentialsCache = credentialsCache;
            _passwordEncryption = passwordEncryption;
            _credentials = credentials;
            _userSecurity = userSecurity;
            LogonTypes = new ObservableCollection<LogonType> { LogonType.Internal, LogonType.Windows };
            Servers = new ObservableCollection<string>();

            _credentialsCache.Load(out _logonType, out _server, out _setDefault, out var passwordEnc, out _specifyCredentials);
            _password = _setDefault ? _passwordEncryption.Decrypt(passwordEnc) : null;
            if (!string.IsNullOrEmpty(_server))
                Servers.Add(_server);
            if (!Servers.Contains(Environment.MachineName))
                Servers.Add(Environment.MachineName);
            if (string.IsNullOrEmpty(_server))
                _server = Environment.MachineName;

            CmdLogin = new RelayCommand(async () => await LoginAsync(), () => !IsBusy);
            CmdAdvanced = new AdvancedLoginDialogCommand();
        }

        /// <summary>
        /// Set from the command line (argument ForceLogin): the dialog then never logs on by itself.
        /// </summary>
        public bool ForceLogin { get; set; }

        /// <summary>
        /// Called (possibly off the UI thread) once the session is open.
        /// </summary>
        public Action DataObtained { get; set; }

        public IBpaSession Session { get; private set; }

        public ObservableCollection<string> Servers { get; }

        public ObservableCollection<LogonType> LogonTypes { get; }

        public ICommand CmdLogin { get; }

        public ICommand CmdAdvanced { get; }

        public string Server
        {
            get => _server;
            set { _server = value; OnPropertyChanged(); }
        }

        public LogonType LogonType
        {
            get => _logonType;
            set { _logonType = value; OnPropertyChanged(); OnPropertyChanged(nameof(IsWindowsLogon)); }
        }

        public bool IsWindowsLogon => LogonType == LogonType.Windows;

        /// <summary>
        /// For a Windows logon: log on as the given user instead of the current Windows user.
        /// </summary>
        public bool SpecifyCredentials
        {
            get => _specifyCredentials;
            set { _specifyCredentials = value; OnPropertyChanged(); }
        }

        public string UserName
        {
            get => IsWindowsLogon ? _credentials.Windows.ClientCredential.UserName : _credentials.UserName.UserName;
            set
            {
                _credentials.UserName.UserName = value;
                _credentials.Windows.ClientCredential.UserName = value;
                OnPropertyChanged();
            }
        }

        public string Domain
        {
            get => _credentials.Windows.ClientCredential.Domain;
            set { _credentials.Windows.ClientCredential.Domain = value; OnPropertyChanged(); }
        }

        public SecureString Password
        {
            get => _password;
            set { _password = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Log on automatically next time (the password is then remembered, encrypted).
        /// </summary>
        public bool SetDefault
        {
            get => _setDefault;
            set { _setDefault = value; OnPropertyChanged(); }
        }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Logs on with the remembered settings, without asking.
        /// </summary>
        public Task LoginTransparentAsync()
        {
            return LoginAsync();
        }

        private async Task LoginAsync()
        {
            IsBusy = true;
            BusyStage = "Logging on to " + Server + "...";
            try
            {
                var server = Server;
                var password = Password;
                var mode = LogonType;
                var specify = SpecifyCredentials;
                var session = await Task.Run(() =>
                {
                    var s = _loginService.LoginUser(server, password, mode, specify);
                    _userSecurity.Validate(s.CurrentUser.NativeUser);
                    return s;
                });
                _credentialsCache.Update(password, mode, server, specify, SetDefault);
                Session = session;
                ErrorMessage = null;
                DataObtained?.Invoke();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.GetBaseException().Message;
                OnPropertyChanged(nameof(ErrorMessage));
                BpaMessageBox.ShowWarning("Login", ErrorMessage);
            }
            finally
            {
                IsBusy = false;
                BusyStage = string.Empty;
            }
        }
    }
}
