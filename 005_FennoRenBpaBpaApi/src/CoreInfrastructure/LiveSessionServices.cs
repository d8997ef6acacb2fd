/*
 * Bridges the session's domain code to the server's COM objects. TCAPIExtendedAccessService asks
 * the client connector, fetched anew on each call, for stores and for the server options block.
 * StoreMainDomainCore resolves its COM store lazily from a tracker token and converts entry ids,
 * entry types and lock records between domain and interop forms around every call.
 * CurrentNativeUserService finds the session's user among the server's logged-on users and caches
 * it, and CurrentUserService and SpecializedNativeUserFactory build user objects from that entry's
 * data. SystemRegistry32Service reads registry keys through the 32-bit view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;
using IWCLTCPLib;
using IWTYPESLib;
using Microsoft.Win32;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure
{
    /// <summary>
    /// Reaches the server objects behind the logged-on TCAPI session: its stores and the server
    /// options block, both through the session's client connector.
    /// </summary>
    internal class TCAPIExtendedAccessService
    {
        /// <summary>
        /// A function rather than a connector, so each call uses the connector current at that
        /// time.
        /// </summary>
        private readonly Func<IClientConnector> _getClientConnector;
        private readonly CreateChunksSetFactoryDelegate _createChunksSet;

        public TCAPIExtendedAccessService(Func<IClientConnector> getClientConnector, CreateChunksSetFactoryDelegate createChunksSet)
        {
            _getClientConnector = getClientConnector;
            _createChunksSet = createChunksSet;
        }

        public IStoreMain GetStoreFormTcapiSession(_STORETYPE storeType)
        {
            // The store comes back through the out parameter.
            _getClientConnector().GetStore(storeType, out var store);
            return store;
        }

        /// <summary>
        /// The server hands the options block back in COM task memory, which is copied and freed.
        /// </summary>
        public unsafe ServerOptionsDataProvider GetServerOptions()
        {
            IntPtr data = IntPtr.Zero;
            // The address of the local pointer is passed, so the server writes the block's address
            // into data and its length into size.
            _getClientConnector().GetServerOptions(out var size, new IntPtr(&data));
            try
            {
                // A size of 0 gives an empty byte array to the chunk set, and nothing is copied.
                var bytes = new byte[size];
                if (size > 0)
                {
                    Marshal.Copy(data, bytes, 0, (int)size);
                }
                return new ServerOptionsDataProvider(_createChunksSet(bytes));
            }
            finally
            {
                // Freed in finally, so the block is released even when building the chunk set
                // throws; it is freed only if the server set a pointer.
                if (data != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(data);
                }
            }
        }

        public void SetServerOptions(byte[] data)
        {
            // The first byte is passed by reference so the server reads the whole array from its
            // address. An empty array fails at data[0] with IndexOutOfRangeException before the
            // server is called.
            _getClientConnector().SetServerOptions((uint)data.Length, ref data[0]);
        }
    }

    /// <summary>
    /// Domain view of a server store. The store itself is found again through its tracker token,
    /// so the domain object and the COM object stay separate.
    /// </summary>
    internal class StoreMainDomainCore : IStoreMainDomainCore
    {
        /// <summary>
        /// The store is resolved on first use, not in the constructor. Lazy keeps a failed lookup
        /// and throws it again on every later use.
        /// </summary>
        private readonly Lazy<IStoreMain> _store;

        public StoreMainDomainCore(string innerObjectToken, IInnerProcessObjectTracker tracker)
        {
            InnerObjectToken = innerObjectToken;
            // The token is the pointer value as decimal text, so "1234" becomes IntPtr 1234. Text
            // that is not a number fails with FormatException at first use.
            _store = new Lazy<IStoreMain>(() => (IStoreMain)tracker.GetObject(new IntPtr(long.Parse(innerObjectToken))));
        }

        public string InnerObjectToken { get; }

        public IStoreMain InnerInteropObject => _store.Value;

        private IStoreMain Store => _store.Value;

        /// <summary>
        /// Enum values are cast by number, so ENTRYTYPE_DOMAIN and ENTRYTYPE must keep the same
        /// numeric values; the store type cast below relies on the same rule.
        /// </summary>
        private static ENTRYTYPE ToInterop(ENTRYTYPE_DOMAIN type) => (ENTRYTYPE)(int)type;

        public void InitStore(_STORETYPE_DOMAIN StoreType) => Store.InitStore((_STORETYPE)(int)StoreType);

        public void CreateEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, out IWENTRYID_DOMAIN pEntryID)
        {
            Store.CreateEntry(ToInterop(etEntryType), guidEntryType, out var id);
            pEntryID = id.FromInterop();
        }

        public void SaveEntry(IWENTRYID_DOMAIN eidEntry, IWENTRYID_DOMAIN eidParent, uint dwUserData, uint cbData, IntPtr lpbData)
            => Store.SaveEntry(eidEntry.ToInterop(), eidParent.ToInterop(), dwUserData, cbData, lpbData);

        public void SaveMultipleEntries(uint dwEntries, IntPtr prgEntries) => Store.SaveMultipleEntries(dwEntries, prgEntries);

        public unsafe void OpenEntry(IWENTRYID_DOMAIN eidEntry, IntPtr LOCKINFO, ref IWENTRYID_DOMAIN lpeidParent, out uint lpdwUserData, out uint lpcbData, IntPtr lppbData)
        {
            // The parent id goes in and comes out. It is converted to a local and passed by
            // address along with the locals for user data and size. It is read back after the
            // call, and lppbData goes to the store as given.
            var parent = lpeidParent.ToInterop();
            uint userData = 0;
            uint size = 0;
            // These are stack locals, so taking their addresses needs no pinning.
            Store.OpenEntry(eidEntry.ToInterop(), LOCKINFO, new IntPtr(&parent), new IntPtr(&userData), new IntPtr(&size), lppbData);
            lpeidParent = parent.FromInterop();
            lpdwUserData = userData;
            lpcbData = size;
        }

        public void DeleteEntry(IWENTRYID_DOMAIN eidEntry) => Store.DeleteEntry(eidEntry.ToInterop());

        public void LookupEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry)
        {
            Store.LookupEntry(ToInterop(etEntryType), guidEntryType, dwStringNum, szLookupStr, out var id);
            lpeidEntry = id.FromInterop();
        }

        public void FindFirstByGUID(Guid guidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            Store.FindFirstByGUID(guidEntryType, out var id, out lpcbData, lppbData);
            lpeidEntry = id.FromInterop();
        }

        public void FindFirstByParent(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            Store.FindFirstByParent(eidParent.ToInterop(), lpetEntryType, lpguidEntryType, out var id, out lpcbData, lppbData);
            lpeidEntry = id.FromInterop();
        }

        public void FindNext(out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            Store.FindNext(out var id, out lpcbData, lppbData);
            lpeidEntry = id.FromInterop();
        }

        public void UnlockEntry(IWENTRYID_DOMAIN eidEntry) => Store.UnlockEntry(eidEntry.ToInterop());

        public void GetLockInfo(IWENTRYID_DOMAIN eidEntry, out int lpbLocked, out LOCKINFO_DOMAIN lpLockInfo)
        {
            Store.GetLockInfo(eidEntry.ToInterop(), out lpbLocked, out var lockInfo);
            lpLockInfo = lockInfo.FromInterop();
        }

        public void BeginTrans() => Store.BeginTrans();

        public void CommitTrans() => Store.CommitTrans();

        public void RollbackTrans() => Store.RollbackTrans();

        public void CtxFindFirstByGUID(out IntPtr lphCtx, Guid guidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            Store.CtxFindFirstByGUID(out lphCtx, guidEntryType, out var id, out lpcbData, lppbData);
            lpeidEntry = id.FromInterop();
        }

        public void CtxFindFirstByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            Store.CtxFindFirstByParent(out lphCtx, eidParent.ToInterop(), lpetEntryType, lpguidEntryType, out var id, out lpcbData, lppbData);
            lpeidEntry = id.FromInterop();
        }

        public void CtxFindNext(IntPtr hCtx, out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            Store.CtxFindNext(hCtx, out var id, out lpcbData, lppbData);
            lpeidEntry = id.FromInterop();
        }

        public void CloseCtxHandle(IntPtr hCtx) => Store.CloseCtxHandle(hCtx);

        public void CtxLookupEntry(out IntPtr lphCtx, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry)
        {
            Store.CtxLookupEntry(out lphCtx, ToInterop(etEntryType), guidEntryType, dwStringNum, szLookupStr, out var id);
            lpeidEntry = id.FromInterop();
        }

        public void CtxLookupByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID_DOMAIN lpeidEntry)
        {
            Store.CtxLookupByParent(out lphCtx, eidParent.ToInterop(), ToInterop(etEntryType), guidEntryType, dwStringNum, szLookupStr, out var id);
            lpeidEntry = id.FromInterop();
        }

        public void CtxLookupNextEntry(IntPtr hCtx, out IWENTRYID_DOMAIN lpeidEntry)
        {
            Store.CtxLookupNextEntry(hCtx, out var id);
            lpeidEntry = id.FromInterop();
        }

        public void OpenChildrenByParent(IWENTRYID_DOMAIN eidParent, ref ENTRYTYPE_DOMAIN lpetEntryType, ref Guid lpguidEntryType, out uint lpdwEntries, IntPtr pprgEntries)
        {
            var type = ToInterop(lpetEntryType);
            Store.OpenChildrenByParent(eidParent.ToInterop(), ref type, ref lpguidEntryType, out lpdwEntries, pprgEntries);
            // The store may change the type, so it is converted back into the ref parameter after
            // the call.
            lpetEntryType = (ENTRYTYPE_DOMAIN)(int)type;
        }

        public void RecursiveDelete(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType)
            => Store.RecursiveDelete(eidParent.ToInterop(), lpetEntryType, lpguidEntryType);

        public void IsChildEntry(IWENTRYID_DOMAIN eidParent, IWENTRYID_DOMAIN eidEntry)
            => Store.IsChildEntry(eidParent.ToInterop(), eidEntry.ToInterop());

        public void OpenMultipleEntries(uint dwEntries, ref IWENTRYID_DOMAIN prgEntryIDs, IntPtr pprgEntries)
        {
            // At least one slot is made, so ids[0] exists even when dwEntries is 0. The ids are
            // read from consecutive memory starting at prgEntryIDs, so with dwEntries 3 it
            // converts prgEntryIDs and the two ids after it.
            var ids = new IWENTRYID[Math.Max(dwEntries, 1u)];
            for (var i = 0; i < ids.Length; i++) ids[i] = System.Runtime.CompilerServices.Unsafe.Add(ref prgEntryIDs, i).ToInterop();
            Store.OpenMultipleEntries(dwEntries, ref ids[0], pprgEntries);
        }
    }

    /// <summary>
    /// The native user the server logged on: the connector names the user's entry, whose data is
    /// read from the configuration store.
    /// </summary>
    internal class CurrentNativeUserService : ICurrentNativeUserProvider
    {
        private readonly IClientConnectorDomain _clientConnector;
        private readonly Func<IConfigStore> _getConfigStore;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly IByteConvertionService _byteConverter;
        private readonly ISpecializedNativeUserFactory _nativeUserFactory;
        /// <summary>
        /// Null until the first successful GetCurrentUser; from then on the same user is returned.
        /// </summary>
        private INativeUserWithSourceData _currentUser;

        public CurrentNativeUserService(IClientConnectorDomain clientConnector, Func<IConfigStore> getConfigStore, IEntryIdFactory entryIdFactory, IByteConvertionService byteConverter, ISpecializedNativeUserFactory nativeUserFactory)
        {
            _clientConnector = clientConnector;
            _getConfigStore = getConfigStore;
            _entryIdFactory = entryIdFactory;
            _byteConverter = byteConverter;
            _nativeUserFactory = nativeUserFactory;
        }

        /// <summary>
        /// The logged-on users the server lists carry their session ids; the one with this
        /// connection's session id is the current user.
        /// </summary>
        public INativeUserWithSourceData GetCurrentUser()
        {
            if (_currentUser == null)
            {
                // This connection's session id, used to pick the matching entry among the
                // logged-on users.
                _clientConnector.GetSessionID(out var sessionId);
                _clientConnector.GetLoggedOnUsers(out _, out var entries);
                // No entry data means no users, which ends in AcquireCurrentUserException below.
                var activeUsers = entries == null
                    ? Enumerable.Empty<ACTIVEUSERENTRY_DOMAIN>()
                    : _byteConverter.ByteArrayToStructures<ACTIVEUSERENTRY_DOMAIN>(entries);
                // The struct's session id is compared as uint; when several users match, the first
                // one is taken.
                var current = activeUsers.Where(u => (uint)u.dwSessionID == sessionId).ToList();
                if (current.Count == 0)
                {
                    // Nothing is cached on failure, so the next call asks the server again.
                    throw new AcquireCurrentUserException("The server names no logged-on user for this session.");
                }
                var eid = current[0].eidEntry;
                // The domain id is rebuilt from the entry's type, type guid and sequence id, and
                // then the entry's data is read from the configuration store.
                var entryId = _entryIdFactory.CreateEntryId(eid.etEntryType, eid.guidEntryType, eid.dwSeqID);
                var data = _getConfigStore().OpenEntry(entryId);
                // The source data is kept with the native user so that CurrentUserService can
                // build an IUser from the same entry.
                _currentUser = new NativeUserWithSourceData(_nativeUserFactory.New(entryId, data), data);
            }
            return _currentUser;
        }

        private class NativeUserWithSourceData : INativeUserWithSourceData
        {
            public NativeUserWithSourceData(INativeUser nativeUser, IEntryChunksSet sourceData)
            {
                NativeUser = nativeUser;
                SourceData = sourceData;
            }

            public INativeUser NativeUser { get; }

            public IEntryChunksSet SourceData { get; }
        }
    }

    /// <summary>
    /// The logged-on user as a user of the session, made from the server's logged-on user entry
    /// (the session's user list is empty for a user who is no administrator).
    /// </summary>
    internal class CurrentUserService : ICurrentUserProvider
    {
        private readonly ICurrentNativeUserProvider _nativeUserProvider;
        private readonly UserFactory _userFactory;

        public CurrentUserService(ICurrentNativeUserProvider nativeUserProvider, UserFactory userFactory)
        {
            _nativeUserProvider = nativeUserProvider;
            _userFactory = userFactory;
        }

        public IUser GetCurrentUser()
        {
            // The native user comes from the provider's cache, but a new IUser is made from it on
            // each call.
            var currentUser = _nativeUserProvider.GetCurrentUser();
            return _userFactory(currentUser.NativeUser.EntryId, currentUser.SourceData);
        }
    }

    /// <summary>
    /// Makes the native user of a user entry: from the entry's encrypted user record when it has
    /// one, else a user with default values.
    /// </summary>
    internal class SpecializedNativeUserFactory : ISpecializedNativeUserFactory
    {
        /// <summary>
        /// Key used to decrypt the USRE chunk of a user entry.
        /// </summary>
        private const string UserEncKey = "<USER_ENCRYPTION_KEY>";

        private readonly CreateNativeUserDelegate _fromData;
        private readonly CreateNativeUserWithDefaultValuesDelegate _withDefaults;
        private readonly IByteConvertionService _convertionService;
        private readonly CreateSidMaxDelegate _sidMaxFactory;

        public SpecializedNativeUserFactory(CreateNativeUserDelegate fromData, CreateNativeUserWithDefaultValuesDelegate withDefaults, IByteConvertionService convertionService, CreateSidMaxDelegate sidMaxFactory)
        {
            _fromData = fromData;
            _withDefaults = withDefaults;
            _convertionService = convertionService;
            _sidMaxFactory = sidMaxFactory;
        }

        public INativeUser New(IEntryId entryId, IEntryChunksSet userData)
        {
            // Null data, or data without a USRE chunk, gives the default user. Otherwise the chunk
            // is decrypted with UserEncKey and handed to the data-based factory.
            if (userData != null && userData.IsChunkPresent("USRE"))
            {
                return _fromData(entryId, _convertionService, _sidMaxFactory, userData.GetEncryptedChunk("USRE", UserEncKey));
            }
            return _withDefaults(entryId, _convertionService, _sidMaxFactory);
        }
    }

    /// <summary>
    /// A key of the local machine's registry, read through its 32-bit view (where the product
    /// registers itself).
    /// </summary>
    internal class SystemRegistry32Service : ISystemRegistry32
    {
        private readonly string _rootPath;
        private readonly RegistryHive _hive;

        /// <summary>
        /// Made with a path prefix and scope by the registry service factory; served directly it
        /// reads from the root of the local machine's registry.
        /// </summary>
        public SystemRegistry32Service(string pathPrefix = "", SystemRegistry.RegistryScopeEnum scope = SystemRegistry.RegistryScopeEnum.LocalMachine)
        {
            // A null prefix is treated as no prefix.
            _rootPath = pathPrefix ?? string.Empty;
            // ClassesRoot and CurrentUser pick their own hives; every other scope value reads
            // LocalMachine.
            _hive = scope == SystemRegistry.RegistryScopeEnum.ClassesRoot ? RegistryHive.ClassesRoot
                : scope == SystemRegistry.RegistryScopeEnum.CurrentUser ? RegistryHive.CurrentUser : RegistryHive.LocalMachine;
        }

        private RegistryKey Open(string path)
        {
            // The 32-bit view is used in a 64-bit process as well, so it reads the keys that
            // 32-bit programs see.
            var baseKey = RegistryKey.OpenBaseKey(_hive, RegistryView.Registry32);
            // Prefix and path are combined and a trailing backslash is removed, so prefix
            // SOFTWARE\A with path B\ opens SOFTWARE\A\B. The key is opened read-only, and a
            // missing key gives null.
            return baseKey.OpenSubKey(System.IO.Path.Combine(_rootPath, path ?? string.Empty).TrimEnd('\\'));
        }

        public IEnumerable<string> GetSubKeyNames(string path)
        {
            using (var key = Open(path))
            {
                // A missing key gives an empty list rather than null.
                return key?.GetSubKeyNames() ?? new string[0];
            }
        }

        public string GetStringValue(string path, string name)
        {
            using (var key = Open(path))
            {
                // Null when the key or the value is missing, or when the value is not a string,
                // such as a DWORD.
                return key?.GetValue(name) as string;
            }
        }
    }
}
