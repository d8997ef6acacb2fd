using System;
using System.Linq;
using BPAClientServices.Interfaces;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// A user of the server as the user list shows it; <see cref="Open"/> gives the editor model.
    /// </summary>
    public class SystemUser : SystemApiItem, ISystemUser, IIconIndexProvider
    {
        private readonly IBpaSession _session;
        private readonly ISystemContainerItem _container;
        private readonly IPasswordEncryption _passwordEncryption;

        public SystemUser(bool isNew, IUser user, ISystemContainerItem container, IBpaSession session, IPasswordEncryption passwordEncryption)
            : base(user?.NativeUser?.DisplayName ?? user?.Name, user)
        {
            NewItem = isNew;
            _container = container;
            _session = session;
            _passwordEncryption = passwordEncryption;
        }

        public IUser User => (IUser)ApiItem;

        public override EntryID APIID => new EntryID(User?.UserId);

        public int IconIndex => (int)IconsEnum.SystemUser;

        public bool IsWindowsAuth => User?.NativeUser.UserAuthenticationType == UserAuthenticationTypeEnum.UAT_WINDOWS;

        public bool IsBPAAuth => User?.NativeUser.UserAuthenticationType == UserAuthenticationTypeEnum.UAT_TASKCENTRE;

        public bool IsDefaultAdmin => User != null && (User.IsDefaultAdministrator || User.NativeUser.IsDefaultAdministratorAccount);

        /// <summary>
        /// Whether the user was logged on when the list was last read.
        /// </summary>
        public bool IsLoggedInCache { get; set; }

        public DateTime? LastLoggedIn => User?.LastLoggedIn;

        /// <summary>
        /// The users container the user is listed in (null for the logged-on user's own item).
        /// </summary>
        public ISystemContainerItem Container => _container;

        /// <summary>
        /// Licensing is open to system and server administrators.
        /// </summary>
        public bool CanOpenLicensing => User != null && (User.NativeUser.IsSystemAdministrator || User.NativeUser.IsServerAdministrator);

        /// <summary>
        /// Whether the user may use the tool with this global class id: system and tool
        /// administrators may use every tool, other users the tools granted to them.
        /// </summary>
        public bool CanAccessProvider(Guid global)
        {
            if (User == null)
                return false;
            if (User.NativeUser.IsSystemAdministrator || User.NativeUser.IsToolAdministrator)
                return true;
            return User.Actions != null && User.Actions.Any(p => p.GlobalClsId == global);
        }

        /// <summary>
        /// Change password dialog model of this (the logged-on) user.
        /// </summary>
        public IChangePasswordModel OpenChangePassword()
        {
            return new ChangePasswordModel(_session, _passwordEncryption, Communications.DirectAPI.AuthService.Instance);
        }

        /// <summary>
        /// Security administrators may create users.
        /// </summary>
        public bool CanCreateUsers => User != null && (User.NativeUser.IsSecurityAdministrator || User.NativeUser.IsSystemAdministrator);

        public void RefreshIsLoggedInCache()
        {
            var id = APIID.Id;
            IsLoggedInCache = _session.ServerStatus.ActiveUsers().Any(u => u.User.UserId.Id == id);
        }

        /// <summary>
        /// Editor model of this user.
        /// </summary>
        public SystemUserConfig Open()
        {
            return new SystemUserConfig(this, _session, _passwordEncryption);
        }

        /// <summary>
        /// Stores the user: a new one is added to the server's users, an existing one updated.
        /// </summary>
        internal void Store()
        {
            if (NewItem)
            {
                _session.Users.Add(User);
                NewItem = false;
            }
            else
            {
                User.Update();
            }
            DisplayName = User.NativeUser.DisplayName ?? User.Name;
            _container?.Refresh();
        }
    }
}
