/*
 * Gives an ordinary user record most of its fields to edit while locking its privileges. Reads,
 * ToByteArray and SetPassword go straight to the wrapped user, and the identity, contact, login,
 * account-state and authentication setters write through as well. Setting any of the nine
 * administrator role flags throws SecurityException, so a user edited through this view keeps the
 * roles its stored record already has.
 */
using System;
using System.Security;

namespace FennoRen.Bpa.BpaApi.Scopes.Users.Normal
{
    internal class NormalNativeUser : INativeUser
    {
        private readonly INativeUser _inner;

        public NormalNativeUser(INativeUser inner)
        {
            _inner = inner;
        }

        public string Name
        {
            get => _inner.Name;
            set => _inner.Name = value;
        }

        public string Domain
        {
            get => _inner.Domain;
            set => _inner.Domain = value;
        }

        /// <summary>
        /// Only a getter is declared here, so code holding this class cannot assign a display name
        /// through it.
        /// </summary>
        public string DisplayName => _inner.DisplayName;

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
        /// Unlike in the default-administrator and read-only views, the entry id can be reassigned
        /// here.
        /// </summary>
        public IEntryId EntryId
        {
            get => _inner.EntryId;
            set => _inner.EntryId = value;
        }

        /// <summary>
        /// Each role-flag setter throws SecurityException without writing, so a failed assignment
        /// leaves the inner flag as it was, even when the assigned value equals the current one.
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

        /// <summary>
        /// From here down, the reserved fields, hidden and disabled state, authentication type, SID
        /// and Reserved all write through, so these can be changed on a normal user.
        /// </summary>
        public bool Reserved2
        {
            get => _inner.Reserved2;
            set => _inner.Reserved2 = value;
        }

        public bool Reserved3
        {
            get => _inner.Reserved3;
            set => _inner.Reserved3 = value;
        }

        public bool HiddenUser
        {
            get => _inner.HiddenUser;
            set => _inner.HiddenUser = value;
        }

        public bool DisableAccount
        {
            get => _inner.DisableAccount;
            set => _inner.DisableAccount = value;
        }

        public UserAuthenticationTypeEnum UserAuthenticationType
        {
            get => _inner.UserAuthenticationType;
            set => _inner.UserAuthenticationType = value;
        }

        public ISidMax Sid
        {
            get => _inner.Sid;
            set => _inner.Sid = value;
        }

        public uint Reserved
        {
            get => _inner.Reserved;
            set => _inner.Reserved = value;
        }

        public bool IsDefaultAdministratorAccount
        {
            get => _inner.IsDefaultAdministratorAccount;
            // The default-administrator flag, like the role flags, cannot be set through this view.
            set => throw new SecurityException();
        }

        /// <summary>
        /// Passes through, as the Password setter does.
        /// </summary>
        public void SetPassword(string password)
        {
            _inner.SetPassword(password);
        }

        /// <summary>
        /// Serializes the inner record, so every change written through the setters above is
        /// included.
        /// </summary>
        public byte[] ToByteArray()
        {
            return _inner.ToByteArray();
        }
    }
}
