/*
 * Keeps user entries in the config store, covering enumeration, lookup, creation, saving, updating
 * and deletion. The access check is CanListUsers, which looks at the current user's three
 * administrator flags. Enumeration and GetSingle return an empty result when that check fails.
 * New, Add, Update, Delete and the indexer throw SecurityException instead. Add and Update
 * validate the name, the password for internal accounts and, for Windows accounts, the account
 * itself through the Windows account validator, which also writes the SID onto the user.
 * UserNamePolicy is a standalone name check. WindowsAccountValidator resolves an account's SID
 * through the client connector.
 */
using Castle.Core.Internal;
using FennoRen.Bpa.BpaApi.Internal;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Manages user entries in the config store; every operation except the Everyone
    /// lookup requires the current user to be an administrator of one of three kinds.
    /// </summary>
    internal class UserCollection : IUsers
    {
        public UserCollection(IConfigStore configStore,
            UserFactory userFactory,
            DefaultUserFactory defaultUserFactory,
            IEntryIdComparer entryIdComparer,
            IEveryoneUser everyoneUser,
            IEntryIdFactory entryIdFactory,
            Func<IActiveUsers> getActiveUsers,
            IWindowsAccountValidator windowsAccountValidator,
            ICurrentNativeUserProvider currentUserProvider,
            CreateSidMaxDelegate sidmaxFactory, IOemInformation oemInformation)
        {
            _configStore = configStore;
            _userFactory = userFactory;
            _defaultUserFactory = defaultUserFactory;
            _entryIdComparer = entryIdComparer;
            _entryIdFactory = entryIdFactory;
            _getActiveUsers = getActiveUsers;
            EveryoneUser = everyoneUser;
            _windowsAccountValidator = windowsAccountValidator;
            _currentUserProvider = currentUserProvider;
            _sidmaxFactory = sidmaxFactory;
            _oemInformation = oemInformation;
        }

        /// <summary>
        /// Non-administrators get an empty list, so GetEnumerator, GetSingle and the uniqueness
        /// check in ValidateUserName see no users instead of failing.
        /// </summary>
        private List<IUser> ListItems()
        {
            if (!CanListUsers())
            {
                return new List<IUser>();
            }
            // Every store entry with the user type GUID is wrapped through _userFactory. The cast
            // requires the injected store to also implement INativeStore.
            return ((INativeStore)_configStore).ListItemsByType(ETGUID_USER, null).Select(t => _userFactory.Invoke(t.Id, t.Data)).ToList();
        }

        public IEnumerator<IUser> GetEnumerator()
        {
            return ListItems().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IUser GetSingle(Predicate<IUser> where)
        {
            // Returns null when no user matches, as List.Find does for reference types.
            return ListItems().Find(where);
        }

        public IUser New()
        {
            ThrowIfListingUsersNotAllowed();
            // The store entry is created before the user object is built, so the entry ID exists
            // even if Add is never called.
            var entryId = ((INativeStore)_configStore).CreateEntry(ENTRYTYPE_DOMAIN.ET_USER, ETGUID_USER);
            var user = _userFactory.Invoke(entryId,
                _defaultUserFactory.Invoke(entryId).ToChunkSet());
            // PermittedLogonTypes 1 sets Windows authentication and 2 sets internal
            // authentication. Any other value keeps the default user's type.
            switch (_oemInformation.PermittedLogonTypes)
            {
                case 1:
                    user.NativeUser.UserAuthenticationType = UserAuthenticationTypeEnum.UserAuthenticationType_WindowsNT;
                    break;
                case 2:
                    user.NativeUser.UserAuthenticationType = UserAuthenticationTypeEnum.UserAuthenticationType_Internal;
                    break;
            }
            return user;
        }

        public void Add(IUser user)
        {
            ThrowIfListingUsersNotAllowed();
            // An entry ID with sequence 0 and an empty type GUID, passed to SaveEntry as its
            // second ID argument.
            var nullEntryId = new IWENTRYID_DOMAIN
            {
                dwSeqID = 0,
                etEntryType = ENTRYTYPE_DOMAIN.ET_USER,
                guidEntryType = Guid.Empty
            };
            // Validation runs after the admin check and before SaveEntry, so this method saves
            // nothing when validation throws.
            ValidateUser(user);

            ((INativeStore)_configStore).SaveEntry(user.NativeUser.EntryId, _entryIdFactory.CreateEntryId(nullEntryId), 1u, user.ToChunkSet());
        }

        public void Update(IUser user)
        {
            ThrowIfListingUsersNotAllowed();

            ValidateUser(user);

            ((INativeStore)_configStore).SaveEntry(user.NativeUser.EntryId, 1u, user.ToChunkSet());
        }

        public void Delete(IUser user)
        {
            ThrowIfListingUsersNotAllowed();
            // Throws on refusal instead of returning a result, so RecursiveDelete is reached only
            // when both checks pass.
            CanDelete(user);
            _configStore.RecursiveDelete(user.NativeUser.EntryId);
        }

        private void CanDelete(IUser user)
        {
            // Beyond the admin check in Delete, deletion is refused for a logged-in account
            // or the default administrator.
            var activeUsers = _getActiveUsers();
            // Logged-in users are matched to the target by entry ID through _entryIdComparer, not
            // by name.
            if (activeUsers.Any(u => _entryIdComparer.Equals(u.User.NativeUser.EntryId, user.NativeUser.EntryId)))
            {
                throw new ApplicationException("Cannot delete user '" + user.Name + "' as this account is currently logged in.");
            }

            if (user.NativeUser.IsDefaultAdministratorAccount)
            {
                throw new ApplicationException("The default administrator account cannot be deleted");
            }
        }

        public IEveryoneUser EveryoneUser { get; }

        public IEntryId EntryId => _entryIdFactory.CreateEntryId(default(EntryScopeEnum),
            EntryType.ETGUID_FOLDER, 0);

        public IUser this[IEntryId id]
        {
            get
            {
                // The Everyone user is returned before the admin check, so any caller can look it
                // up by ID.
                if (_entryIdComparer.Equals(id, EveryoneUser.UserId))
                {
                    return EveryoneUser;
                }
                ThrowIfListingUsersNotAllowed();
                // Searches the ListItems result and throws KeyNotFoundException instead of
                // returning null when no ID matches.
                return this.FirstOrDefault(u => _entryIdComparer.Equals(u.NativeUser.EntryId, id)) ?? throw new KeyNotFoundException($"User not found:{id}");
            }
        }

        private void ThrowIfListingUsersNotAllowed()
        {
            if (!CanListUsers())
            {
                throw new SecurityException("User cannot access user list");
            }
        }

        private void ValidateUser(IUser desiredUserState)
        {
            ValidateUserName(desiredUserState);
            if (desiredUserState.NativeUser.UserAuthenticationType == UserAuthenticationTypeEnum.UserAuthenticationType_Internal)
            {
                ValidatePassword(desiredUserState);
            }

            if (desiredUserState.NativeUser.UserAuthenticationType == UserAuthenticationTypeEnum.UserAuthenticationType_WindowsNT)
            {
                // A Windows account must resolve through the validator. The SID it returns is
                // written onto the user, so validation also changes the user about to be saved.
                if (!_windowsAccountValidator.IsValid(desiredUserState.NativeUser.Domain, desiredUserState.NativeUser.Name, out var sidmax))
                {
                    throw new InvalidWindowsUserExceptionImpl();
                }
                desiredUserState.NativeUser.Sid = _sidmaxFactory(sidmax);
            }
        }

        private void ValidatePassword(IUser desiredUserState)
        {
            // An empty password is refused only when the OEM minimum length is above zero. A
            // non-empty password is not checked against that length here.
            if (string.IsNullOrEmpty(desiredUserState.NativeUser.Password) && _oemInformation.MinimumPasswordLength > 0)
            {
                throw new ApplicationException("Password is not set");
            }
        }

        private bool CanListUsers()
        {
            var user = _currentUserProvider.GetCurrentUser();
            // Any one of the three flags is enough.
            var result = user.NativeUser.IsDefaultAdministratorAccount || user.NativeUser.IsSecurityAdministrator || user.NativeUser.IsSystemAdministrator;
            return result;
        }

        private void ValidateUserName(IUser desiredUserState)
        {
            if (string.IsNullOrWhiteSpace(desiredUserState.NativeUser.Name))
            {
                throw new ApplicationException("User name can't be empty");
            }

            if (desiredUserState.NativeUser.Name.Contains("!"))
            {
                throw new ApplicationException("User name can't contain '!'");
            }

            if (desiredUserState.NativeUser.UserAuthenticationType == UserAuthenticationTypeEnum.UserAuthenticationType_WindowsNT && string.IsNullOrWhiteSpace(desiredUserState.NativeUser.Domain))
            {
                throw new ApplicationException("Windows user domain name can't be empty");
            }

            // VerifyUnique returns true when two users can coexist, so a single false means a
            // clash. The user's own stored entry matches by entry ID and passes, so updating a
            // user without renaming it succeeds.
            if (ListItems().Any(existing => !VerifyUnique(desiredUserState.NativeUser, existing.NativeUser)))
            {
                throw new ApplicationException("User name '" + desiredUserState.NativeUser.Name + "' already exists.");
            }
        }

        /// <summary>
        /// Users with the same entry ID never clash, and users with different authentication types
        /// never clash. Internal users clash on a case-insensitive name match, for example 'Admin'
        /// and 'admin'. Windows users clash only when both domain and name match ignoring case.
        /// </summary>
        private bool VerifyUnique(INativeUser a, INativeUser b)
        {
            if (_entryIdComparer.Equals(a.EntryId, b.EntryId))
            {
                return true;
            }
            if (a.UserAuthenticationType != b.UserAuthenticationType)
            {
                return true;
            }
            if (a.UserAuthenticationType == UserAuthenticationTypeEnum.UserAuthenticationType_Internal)
            {
                return !String.Equals(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
            }
            return a.UserAuthenticationType != UserAuthenticationTypeEnum.UserAuthenticationType_WindowsNT || !String.Equals(a.Domain, b.Domain, StringComparison.OrdinalIgnoreCase) || !String.Equals(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
        }

        private readonly IConfigStore _configStore;
        private readonly UserFactory _userFactory;
        private readonly DefaultUserFactory _defaultUserFactory;
        private readonly IEntryIdComparer _entryIdComparer;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly Func<IActiveUsers> _getActiveUsers;
        private readonly IWindowsAccountValidator _windowsAccountValidator;
        private readonly ICurrentNativeUserProvider _currentUserProvider;
        private readonly CreateSidMaxDelegate _sidmaxFactory;
        private readonly IOemInformation _oemInformation;
        private static readonly Guid ETGUID_USER = new Guid(0xDD5A3EE8, 0xFACA, 0x4de1, 0xBD, 0xEB, 0x4E, 0xBF, 0x6A, 0x63, 0x8E, 0x26);
    }

    internal class UserNamePolicy
    {
        /// <summary>
        /// Returns the name unchanged when it passes. Null throws ArgumentNullException and any '!'
        /// throws ApplicationException. Unlike ValidateUserName, empty and whitespace names pass.
        /// </summary>
        public string ValidateName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (name.Contains("!"))
            {
                throw new ApplicationException("Invalid name: " + name);
            }
            return name;
        }

    }

    internal class WindowsAccountValidator : IWindowsAccountValidator, IInternalWindowsAccountValidator
    {
        public WindowsAccountValidator(IClientConnectorDomain clientConnectorDomain)
        {
            _clientConnectorDomain = clientConnectorDomain;
        }

        public bool IsValid(string domain, string name, out SIDMAX_DOMAIN sid)
        {
            // Each character becomes one ASCII byte reinterpreted as sbyte. Characters outside
            // ASCII become '?' through the encoder's replacement fallback.
            sbyte[] getBytes(string text) => System.Text.Encoding.ASCII.GetBytes(text).Select(g => (sbyte)g).ToArray();
            // A null or empty domain or name fails at once with an empty SID, without calling the
            // connector.
            if (name.IsNullOrEmpty() || domain.IsNullOrEmpty())
            {
                sid = new SIDMAX_DOMAIN();
                return false;
            }
            var query = new _SYSTASKPARAMS_DOMAIN();
            query.szParam5 = getBytes(domain);
            query.szParam6 = getBytes(name);
            try
            {
                _clientConnectorDomain.DoSysTask(3u, ref query);
            }
            catch (System.Runtime.InteropServices.COMException e)
            when (e.ErrorCode != -2147216782)
            {
                sid = new SIDMAX_DOMAIN();
                return false;
            }
            // After the call the SID is read from the bytes of szParam6. The array is pinned so
            // its address stays fixed while PtrToStructure reads it, and the handle is freed in
            // finally even if marshaling throws.
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(query.szParam6, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                sid = (SIDMAX_DOMAIN)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(SIDMAX_DOMAIN));
            }
            finally
            {
                handle.Free();
            }
            return true;
        }

        bool IsValid(string domain, string name)
        {
            // Discards the SID and returns only whether the account resolved.
            return IsValid(domain, name, out _);
        }
        private IClientConnectorDomain _clientConnectorDomain;
    }
}
