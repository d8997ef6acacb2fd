using System;
using System.Runtime.InteropServices;
using System.Security;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Communications.DirectAPI
{
    /// <summary>
    /// Holds the session of the logged-on user. The host sets <see cref="Instance"/> after login;
    /// the static members read the session through it.
    /// </summary>
    public class AuthService : IAuthenticationService
    {
        private readonly Func<IBpaSession> _sessionResolver;
        private IBpaSession _session;
        private SecureString _password;

        public AuthService(Func<IBpaSession> sessionResolver)
        {
            _sessionResolver = sessionResolver;
        }

        public static IAuthenticationService Instance { get; set; }

        private static ServerStatusMonitor _serverStatus;
        private static IBpaSession _serverStatusSession;

        /// <summary>
        /// Monitor of the running tasks of the server the current session is connected to (one per
        /// session).
        /// </summary>
        public static ServerStatusMonitor ServerStatus
        {
            get
            {
                var session = Instance?.GetSession();
                if (session == null)
                    return null;
                if (_serverStatus == null || !ReferenceEquals(_serverStatusSession, session))
                {
                    _serverStatus = new ServerStatusMonitor(session.ServerStatus);
                    _serverStatusSession = session;
                }
                return _serverStatus;
            }
        }

        /// <summary>
        /// The user the current session is logged on as.
        /// </summary>
        public static ConnectedUser ConnectedUser
        {
            get
            {
                var user = Instance?.GetSession()?.CurrentUser;
                return user == null ? null : new ConnectedUser(user.NativeUser);
            }
        }

        public void LoginWindows(string server, string user, string password, string domain)
        {
            _session = ConnectionOperations.LoginWindows(server, user, password, domain);
        }

        public void LoginBPA(string server, string user, string password)
        {
            _session = ConnectionOperations.LoginBPA(server, user, password);
        }

        public IBpaSession GetSession()
        {
            return _session ?? (_session = _sessionResolver?.Invoke());
        }

        /// <summary>
        /// Keeps the new password of the logged-on user (the server copy is changed by the caller)
        /// so that the session's credentials stay current.
        /// </summary>
        public void UpdatePassword(SecureString password)
        {
            _password = password?.Copy();
            _password?.MakeReadOnly();
        }
    }
}
