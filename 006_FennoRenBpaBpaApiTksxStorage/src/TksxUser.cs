/*
 * Presents a fixed administrator user that wraps a supplied native user and builds its id through
 * an injected id factory. The name and the default-administrator flag are constants and are not
 * read from the native user.
 */
using FennoRen.Bpa.BpaApi.EventProviders;
using FennoRen.Bpa.BpaApi.Providers.SessionProvider;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal partial class TksxUser : ITksxUser
    {
        /// <summary>
        /// Returned unchanged by NativeUser; nothing else in this class reads from it.
        /// </summary>
        private readonly ITksxNativeUser _nativeUser;
        private readonly IEntryIdFactory _entryIdFactory;

        public TksxUser(ITksxNativeUser nativeUser, IEntryIdFactory entryIdFactory)
        {
            _nativeUser = nativeUser;
            _entryIdFactory = entryIdFactory;
        }
        /// <summary>
        /// Creates a new global-scope, user-type id on every read, passing 0 as the last argument,
        /// so callers get equal values but not the same instance.
        /// </summary>
        public IEntryId UserId => _entryIdFactory.CreateEntryId(EntryScopeEnum.ESGLOBAL, EntryType.ETGUID_USER, 0);
        public string Name => "Administrator";
        public bool IsDefaultAdministrator => true;
        public INativeUser NativeUser => _nativeUser;
    }
}
