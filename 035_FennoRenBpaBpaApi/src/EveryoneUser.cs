/*
 * Stands for "Everyone", the group that all users belong to, with a fixed global-scope entry id.
 * Only Name, IsDefaultAdministrator and UserId return values. Every other member, including
 * ToChunkSet and Update, throws InvalidOperationException, so callers must check for this user
 * before they use native data, actions or serialization.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    class EveryoneUser : IEveryoneUser
    {
        public EveryoneUser(IEntryIdFactory idFactory)
        {
            // The id is built from the global scope, the everyone-user entry type and index 0, so
            // every instance has the same identity.
            UserId = idFactory.CreateEntryId(EntryScopeEnum.ESC_GLOBAL, EntryType.ETGUID_EVERYONE_USER, 0);
        }

        public string Name { get { return "Everyone"; } }

        public bool IsDefaultAdministrator { get { return false; } }

        public IEntryId UserId { get; }

        public INativeUser NativeUser => throw new InvalidOperationException("Everyone user");

        public IAllowedActions Actions => throw new InvalidOperationException("Everyone user");

        public IScriptObjects ScriptObjects => throw new InvalidOperationException("Everyone user");

        public DateTime? LastLoggedIn => throw new InvalidOperationException("Everyone user");

        public IAllowedOperations AllowedOperations => throw new InvalidOperationException("Everyone user");

        public IEntryChunksSet ToChunkSet()
        {
            throw new InvalidOperationException("Everyone user cannot be serialized");
        }

        public void Update()
        {
            throw new InvalidOperationException("Everyone user");
        }
    }
}
