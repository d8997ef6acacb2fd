/*
 * Lets the default administrator's native user record be read in full but changed only in its
 * password, email address and last-login time. Every getter and ToByteArray read the wrapped user.
 * Those three setters and SetPassword write through to it. Every other setter throws
 * InvalidOperationException before touching the inner record, so the identity, role flags, account
 * state and default-administrator flag stay as stored. Unlike the normal and read-only views, this
 * view raises InvalidOperationException, not SecurityException.
 */
using System;
using System.Security;

namespace FennoRen.Bpa.BpaApi.Scopes.Users.DefaultAdministrtor
{
    internal class DefaultAdministratorNativeUser : INativeUser
    {
        private readonly INativeUser _inner;

        public DefaultAdministratorNativeUser(INativeUser inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Name, Domain and DisplayName identify the account, so assigning any of them throws and
        /// leaves the inner value unchanged.
        /// </summary>
        public string Name
        {
            get => _inner.Name;
            set => throw new InvalidOperationException();
        }

        public string Domain
        {
            get => _inner.Domain;
            set => throw new InvalidOperationException();
        }

        public string DisplayName
        {
            get => _inner.DisplayName;
            set => throw new InvalidOperationException();
        }

        /// <summary>
        /// This is one of the three writable properties; the value is passed to the inner user as
        /// given.
        /// </summary>
        public string Password
        {
            get => _inner.Password;
            set => _inner.Password = value;
        }

        public string EmailAddress
        {
            get => _inner.EmailAddress;
            set => _inner.EmailAddress = value;
        }

        public DateTime? LastLoggedIn
        {
            get => _inner.LastLoggedIn;
            set => _inner.LastLoggedIn = value;
        }

        /// <summary>
        /// Throws, so the record's entry id cannot be reassigned through this view.
        /// </summary>
        public IEntryId EntryId
        {
            get => _inner.EntryId;
            set => throw new InvalidOperationException();
        }

        /// <summary>
        /// None of the role flags can be set here, so the default administrator cannot gain or lose
        /// a role through this view.
        /// </summary>
        public bool IsSystemAdministrator
        {
            get => _inner.IsSystemAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsSecurityAdministrator
        {
            get => _inner.IsSecurityAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsServerAdministrator
        {
            get => _inner.IsServerAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsToolAdministrator
        {
            get => _inner.IsToolAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsRepositoryAdministrator
        {
            get => _inner.IsRepositoryAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsVariableAdministrator
        {
            get => _inner.IsVariableAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsFormulaAdministrator
        {
            get => _inner.IsFormulaAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsFunctionAdministrator
        {
            get => _inner.IsFunctionAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool IsTaskAdministrator
        {
            get => _inner.IsTaskAdministrator;
            set => throw new InvalidOperationException();
        }

        public bool Reserved2 {
            get => _inner.Reserved2;
            set => throw new InvalidOperationException();
        }

        public bool Reserved3 {
            get => _inner.Reserved3;
            set => throw new InvalidOperationException();
        }

        public bool HiddenUser
        {
            get => _inner.HiddenUser;
            set => throw new InvalidOperationException();
        }

        /// <summary>
        /// Throwing here means the account cannot be disabled through this view; HiddenUser above
        /// is fixed in the same way.
        /// </summary>
        public bool DisableAccount
        {
            get => _inner.DisableAccount;
            set => throw new InvalidOperationException();
        }

        public UserAuthenticationTypeEnum UserAuthenticationType
        {
            get => _inner.UserAuthenticationType;
            set => throw new InvalidOperationException();
        }

        public ISidMax Sid
        {
            get => _inner.Sid;
            set => throw new InvalidOperationException();
        }

        public uint Reserved
        {
            get => _inner.Reserved;
            set => throw new InvalidOperationException();
        }

        /// <summary>
        /// The flag that marks this record as the default administrator is fixed as well.
        /// </summary>
        public bool IsDefaultAdministratorAccount
        {
            get => _inner.IsDefaultAdministratorAccount;
            set => throw new InvalidOperationException();
        }

        /// <summary>
        /// Passes through like the Password setter, so the password can be changed either way.
        /// </summary>
        public void SetPassword(string password)
        {
            _inner.SetPassword(password);
        }

        /// <summary>
        /// Serializes the inner record, so any change accepted by the writable members is included.
        /// </summary>
        public byte[] ToByteArray()
        {
            return _inner.ToByteArray();
        }
    }
}
