using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// A .tksx file has no user store: the fixed administrator has no per-user actions, operations
    /// or script objects, and Update has nothing to write.
    /// </summary>
    internal partial class TksxUser
    {
        public IAllowedActions Actions => throw new NotSupportedException("A .tksx session has no per-user actions.");
        public IAllowedOperations AllowedOperations => throw new NotSupportedException("A .tksx session has no per-user operations.");
        public IScriptObjects ScriptObjects => throw new NotSupportedException("A .tksx session has no per-user script objects.");
        public DateTime? LastLoggedIn => _nativeUser.LastLoggedIn;
        public IEntryChunksSet ToChunkSet() => new ManagedCData(new byte[0]).AddName(Name);
        public void Update() { }
    }

    internal partial class TksxNativeUser
    {
        private readonly IEntryIdFactory _entryIdFactory;

        public TksxNativeUser(IEntryIdFactory entryIdFactory)
        {
            _entryIdFactory = entryIdFactory;
        }

        /// <summary>The same fixed global user id as TksxUser.UserId; assignments are ignored.</summary>
        public IEntryId EntryId
        {
            get => _entryIdFactory.CreateEntryId(EntryScopeEnum.ESGLOBAL, EntryType.ETGUID_USER, 0);
            set { }
        }
        public ISidMax Sid { get => null; set { } }
        public void SetPassword(string password) { }
        public byte[] ToByteArray() => new byte[0];
    }
}
