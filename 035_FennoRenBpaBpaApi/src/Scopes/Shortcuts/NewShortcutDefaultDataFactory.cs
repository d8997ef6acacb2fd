/*
 * Builds the chunk set for a brand-new shortcut: an empty set from the injected factory, stamped
 * with the given name and the current time.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal class NewShortcutDefaultDataFactory : INewShortcutDefaultDataFactory
    {
        private readonly EmptyNewShortcutChunksSetFactory _shortcutChunksSetFactory;
        private readonly ICurrentTime _currentTime;

        public NewShortcutDefaultDataFactory(EmptyNewShortcutChunksSetFactory shortcutChunksSetFactory, ICurrentTime currentTime)
        {
            _currentTime = currentTime;
            _shortcutChunksSetFactory = shortcutChunksSetFactory;
        }

        public IShortcutChunksSet NewShortcutChunksSet(string name)
        {
            var result = _shortcutChunksSetFactory();
            result.Name = name;
            result.CreatedAt = _currentTime.Now;
            // Copying CreatedAt, rather than reading the clock a second time, makes both
            // timestamps exactly equal.
            result.UpdatedAt = result.CreatedAt;
            return result;
        }
    }
}
