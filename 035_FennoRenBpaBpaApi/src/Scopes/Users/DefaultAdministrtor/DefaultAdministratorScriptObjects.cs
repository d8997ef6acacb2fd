/*
 * Wraps a user's script-object settings for the default administrator without adding restrictions.
 * ScriptPermissions and AllowGetObjectCall read and write the inner object, AllowedObjects returns
 * whatever the inner object returns, and ToByteArray serializes the inner object.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Users.DefaultAdministrtor
{
    internal class DefaultAdministratorScriptObjects : IScriptObjects
    {
        private readonly IScriptObjects _inner;

        public DefaultAdministratorScriptObjects(IScriptObjects inner)
        {
            _inner = inner;
        }

        public UserScriptPermissionBitsEnum ScriptPermissions
        {
            get => _inner.ScriptPermissions;
            set => _inner.ScriptPermissions = value;
        }

        public bool AllowGetObjectCall
        {
            get => _inner.AllowGetObjectCall;
            set => _inner.AllowGetObjectCall = value;
        }

        public IScriptAllowedObjects AllowedObjects => _inner.AllowedObjects;

        public byte[] ToByteArray()
        {
            return _inner.ToByteArray();
        }
    }
}
