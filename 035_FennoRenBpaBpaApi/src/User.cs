/*
 * Assembles a user account from a stored chunk set and decides how much of it the current caller
 * may see and change. The constructor builds the native record, the script objects and lazily
 * created allowed actions, then wraps them depending on whether the account is the default
 * administrator and on the rights the active user holds. Serialization goes through three
 * delegates, so read-only views still write back data read from the original chunks. ToChunkSet
 * joins the parts into one chunk set, and Update saves it under the user's entry id.
 */
using System;
using System.Security;
using FennoRen.Bpa.BpaApi.Scopes.Users.DefaultAdministrtor;
using FennoRen.Bpa.BpaApi.Scopes.Users.Normal;

namespace FennoRen.Bpa.BpaApi
{
    internal class User : IUser
    {
        private IScriptObjects _scriptObjects;
        private Lazy<IAllowedActions> _allowedActions;

        private Func<byte[]> _scriptObjectsData;

        private Func<byte[]> _allowedActionsData;

        private Func<byte[]> _nativeUserData;
        private readonly IConfigStore _configStore;


        private const string UserEncKey = "<USER_ENCRYPTION_KEY>";

        public User(IEntryId entryId, 
            IEntryChunksSet userData, 
            ScriptObjectsFactory scriptObjectsFactory, 
            AllowedActionsFactory allowedActionsFactory, 
            AllowedOperationsFactory allowedOperationsFactory,
            ICurrentNativeUserProvider currentNativeUserProvider,
            ISpecializedNativeUserFactory  specializedNativeUserFactory,
            IConfigStore configStore
            )
        {
            var userDataInternal = userData;
            _configStore = configStore; 
            NativeUser = specializedNativeUserFactory.New(entryId, userData);
            _scriptObjects = scriptObjectsFactory(userData,false);
            // Created lazily; the lambda reads this.NativeUser when it is first evaluated, and by
            // then that may be a wrapped instance.
            _allowedActions = new Lazy<IAllowedActions>(
                ()=>allowedActionsFactory(this.NativeUser.IsSystemAdministrator, userData)
            );
            // These delegates read the fields only when called, so the wrappers assigned below are
            // what gets serialized unless the read-only branch replaces the delegates.
            _scriptObjectsData = ()=>_scriptObjects.ToByteArray();
            _allowedActionsData = ()=>_allowedActions.Value.ToByteArray();
            _nativeUserData = ()=>NativeUser.ToByteArray();
            

            // Access depends on the rights of the active user, not on those of the account being
            // loaded.
            var activeUser = currentNativeUserProvider.GetCurrentUser().NativeUser;
            var userIsSa = activeUser.IsSystemAdministrator;
            var userIsSecurityAdmin = activeUser.IsSecurityAdministrator;

            // An LLON chunk overrides the login time decoded from the native record; without it,
            // the time becomes null.
            NativeUser.LastLoggedIn =(userDataInternal.IsChunkPresent("LLON")? new DateTime?(userDataInternal.GetUtcFileTimeChunk("LLON")) :  null);

            if (NativeUser.IsDefaultAdministratorAccount)
            {
                _scriptObjects = new DefaultAdministratorScriptObjects(_scriptObjects);
                var oldAllowedActions = _allowedActions;
                _allowedActions =
                    new Lazy<IAllowedActions>(() => new DefaultAdministratorAllowedActions(oldAllowedActions.Value));

                NativeUser = new DefaultAdministratorNativeUser(NativeUser);
            }

            // A system administrator caller gets read-write access and script exposure; a security
            // administrator caller gets read-write access only to accounts holding none of the
            // security, tool and system administrator permissions; every other caller is
            // read-only.
            var readWrite = false;
            var exposeScripts = false;
            if (userIsSa)
            {
                readWrite = true;
                exposeScripts = true;
            }
            else if (userIsSecurityAdmin && !NativeUser.IsSecurityAdministrator && !NativeUser.IsToolAdministrator &&
                     !NativeUser.IsSystemAdministrator)
            {
                readWrite = true;
            }

            if (!exposeScripts)
                NativeUser = new NormalNativeUser(NativeUser);

            if (!readWrite)
            {
                // Read-only mode drops the script objects so that the ScriptObjects getter throws
                // SecurityException, and wraps the actions as read-only. It also rebuilds both
                // serialization delegates from the original chunk set, so saving writes back the
                // stored data instead of the restricted views.
                _scriptObjects = null;
                var oldAllowedActions = _allowedActions;
                _allowedActions = new Lazy<IAllowedActions>(() => new ReadOnlyAllowedActions(oldAllowedActions.Value));
                _scriptObjectsData = ()=>scriptObjectsFactory(userDataInternal, false).ToByteArray();
                _allowedActionsData =()=>allowedActionsFactory(this.NativeUser.IsSystemAdministrator,userDataInternal).ToByteArray();
            }

            // Created last so the factory receives this with NativeUser and the actions already in
            // place.
            AllowedOperations = allowedOperationsFactory(this);

        }

        public IEntryId UserId => NativeUser.EntryId;

        public string Name => NativeUser.Name;

        public bool IsDefaultAdministrator => NativeUser.IsDefaultAdministratorAccount;

        public INativeUser NativeUser { get; private set; }

        

        public IAllowedActions Actions
        {
            get
            {
                var allowedActions = _allowedActions?.Value;
                if (allowedActions is null)
                    throw new SecurityException();
                return allowedActions;
            }
        }

        public IScriptObjects ScriptObjects
        {
            get
            {
                var myScriptobjects = _scriptObjects;
                if (myScriptobjects is null)
                    throw new SecurityException();
                return myScriptobjects;
            }
        }

        public DateTime? LastLoggedIn => NativeUser.LastLoggedIn;
        public IAllowedOperations AllowedOperations { get; }

        public IEntryChunksSet ToChunkSet()
        {
            var ret = new ManagedCData();

            // The native record is stored encrypted under USRE and LKP1 holds the upper-cased
            // name; the action and script chunk data are appended after them, followed by USVE
            // with value 1.
            ret.AddEncryptedChunk("USRE", UserEncKey, _nativeUserData());

            ret.AddTextChunk("LKP1", NativeUser.Name.ToUpper());
            
            ret.AddChunkData(_allowedActionsData());
            ret.AddChunkData(_scriptObjectsData());

            ret.AddDWORDChunk("USVE", 1);

            return ret;
        }

        public void Update() => _configStore.SaveEntry(NativeUser.EntryId, 1u, this.ToChunkSet());
    }
}
