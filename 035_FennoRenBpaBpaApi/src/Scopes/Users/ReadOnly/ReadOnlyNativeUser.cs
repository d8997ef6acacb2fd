/*
 * Presents a native user record that can be read but not changed. Every getter and ToByteArray go
 * to the wrapped user, while every property setter and SetPassword throw SecurityException before
 * touching it. The inner record therefore stays as it was, whatever is assigned. This is the
 * strictest of the three user views here: the default-administrator view lets the password, email
 * and last-login time through, and the normal view blocks only the role and default-administrator
 * flags.
 */
using System;
using System.Security;

namespace FennoRen.Bpa.BpaApi.Scopes.Users.ReadOnly
{
    internal class ReadOnlyNativeUser : INativeUser
    {
        private readonly INativeUser _inner;

        public ReadOnlyNativeUser(INativeUser inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Throws even if the assigned value equals the current name, because no comparison is
        /// made.
        /// </summary>
        public string Name
        {
            get => _inner.Name;
            set => throw new SecurityException();
        }

        public string Domain
        {
            get => _inner.Domain;
            set => throw new SecurityException();
        }

        public string DisplayName
        {
            get => _inner.DisplayName;
            set => throw new SecurityException();
        }

        /// <summary>
        /// The getter still returns the inner password; only writing is blocked.
        /// </summary>
        public string Password
        {
            get => _inner.Password;
            set => throw new SecurityException();
        }

        public string EmailAddress
        {
            get => _inner.EmailAddress;
            set => throw new SecurityException();
        }

        /// <summary>
        /// The last-login time cannot be updated through this view, unlike in the other two views.
        /// </summary>
        public DateTime? LastLoggedIn
        {
            get => _inner.LastLoggedIn;
            set => throw new SecurityException();
        }

        public IEntryId EntryId
        {
            get => _inner.EntryId;
            set => throw new SecurityException();
        }

        /// <summary>
        /// The nine role flags below throw on set, as in the normal view and with the same
        /// exception type.
        /// </summary>
        public bool IsSystemAdministrator
        {
            get => _inner.IsSystemAdministrator;
            set => throw new SecurityException();
        }

        public bool IsSecurityAdministrator
        {
            get => _inner.IsSecurityAdministrator;
            set => throw new SecurityException();
        }

        public bool IsServerAdministrator
        {
            get => _inner.IsServerAdministrator;
            set => throw new SecurityException();
        }

        public bool IsToolAdministrator
        {
            get => _inner.IsToolAdministrator;
            set => throw new SecurityException();
        }

        public bool IsRepositoryAdministrator
        {
            get => _inner.IsRepositoryAdministrator;

            set => throw new SecurityException();
        }

        public bool IsVariableAdministrator
        {
            get => _inner.IsVariableAdministrator;
            set => throw new SecurityException();
        }

        public bool IsFormulaAdministrator
        {
            get => _inner.IsFormulaAdministrator;
            set => throw new SecurityException();
        }

        public bool IsFunctionAdministrator
        {
            get => _inner.IsFunctionAdministrator;
            set => throw new SecurityException();
        }

        public bool IsTaskAdministrator
        {
            get => _inner.IsTaskAdministrator;
            set => throw new SecurityException();
        }

        public bool Reserved2 { get => _inner.Reserved2;
            set => throw new SecurityException();
        }

        public bool Reserved3 { get => _inner.Reserved3;
            set => throw new SecurityException();
        }

        public bool HiddenUser
        {
            get => _inner.HiddenUser;
            set => throw new SecurityException();
        }

        public bool DisableAccount
        {
            get => _inner.DisableAccount;
            set => throw new SecurityException();
        }

        public UserAuthenticationTypeEnum UserAuthenticationType
        {
            get => _inner.UserAuthenticationType;
            set => throw new SecurityException();
        }

        public ISidMax Sid
        {
            get => _inner.Sid;
            set => throw new SecurityException();
        }

        public uint Reserved
        {
            get => _inner.Reserved;
            set => throw new SecurityException();
        }

        public bool IsDefaultAdministratorAccount
        {
            get => _inner.IsDefaultAdministratorAccount;
            set => throw new SecurityException();
        }

        /// <summary>
        /// Throws for any argument, including null, because the argument is never read.
        /// </summary>
        public void SetPassword(string password)
        {
            throw new SecurityException();
        }

        /// <summary>
        /// Returns the inner record's bytes unchanged; this view adds nothing to them.
        /// </summary>
        public byte[] ToByteArray()
        {
            return _inner.ToByteArray();
        }
    }
}
