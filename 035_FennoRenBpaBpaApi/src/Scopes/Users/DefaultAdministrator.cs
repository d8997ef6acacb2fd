/*
 * Wraps a user as the default administrator: the id and name come from the inner user, and
 * IsDefaultAdministrator is always true. Update saves the result of ToChunkSet under
 * NativeUser.EntryId with 1u through the config store.
 */
using FennoRen.Bpa.BpaApi.Scopes.Users.DefaultAdministrtor;

namespace FennoRen.Bpa.BpaApi.Scopes.Users
{
    internal partial class DefaultAdministrator : IUser
    {
        private readonly IUser _inner;
        private readonly IConfigStore _configStore;
        public DefaultAdministrator(IUser inner, IConfigStore configStore)
        {
            _inner = inner;
            _configStore = configStore;
        }

        public IEntryId UserId => _inner.UserId;
        public string Name => _inner.Name;
        public bool IsDefaultAdministrator => true;

        public void Update()
        {
            _configStore.SaveEntry(NativeUser.EntryId, 1u, ToChunkSet());
        }
    }
}
