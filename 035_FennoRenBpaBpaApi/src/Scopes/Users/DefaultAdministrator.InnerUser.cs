using System;
using FennoRen.Bpa.BpaApi.Scopes.Users.DefaultAdministrtor;

namespace FennoRen.Bpa.BpaApi.Scopes.Users
{
    /// <summary>
    /// The default administrator's native user, actions and script objects are the inner user's,
    /// wrapped so that they cannot be narrowed.
    /// </summary>
    internal partial class DefaultAdministrator
    {
        public INativeUser NativeUser => new DefaultAdministratorNativeUser(_inner.NativeUser);

        public IAllowedActions Actions => new DefaultAdministratorAllowedActions(_inner.Actions);

        public IScriptObjects ScriptObjects => new DefaultAdministratorScriptObjects(_inner.ScriptObjects);

        public DateTime? LastLoggedIn => _inner.LastLoggedIn;

        public IAllowedOperations AllowedOperations => _inner.AllowedOperations;

        public IEntryChunksSet ToChunkSet() => _inner.ToChunkSet();
    }
}
