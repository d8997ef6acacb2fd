/*
 * Builds the chunk set for a brand-new shortcut group, with its name, equal created and updated
 * times, and a provisional index.
 */
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal class NewShortcutGroupDefaultDataFactory : INewShortcutGroupDefaultDataFactory
    {
        private readonly EmptyNewShortcutGroupChunksSetFactory _shortcutGroupChunksSetFactory;
        private readonly ICurrentTime _currentTime;
        /// <summary>
        /// This counter is shared by every call on this instance: the first group gets 9999, the
        /// next 10000, and so on. When sorted by index, new groups therefore land after groups that
        /// ShortcutGroupCreationService has renumbered from zero.
        /// </summary>
        private int _newIndex = 9999;

        public NewShortcutGroupDefaultDataFactory(EmptyNewShortcutGroupChunksSetFactory shortcutGroupChunksSetFactory, ICurrentTime currentTime)
        {
            _currentTime = currentTime;
            _shortcutGroupChunksSetFactory = shortcutGroupChunksSetFactory;
        }

        public IShortcutGroupChunksSet NewShortcutGroupChunksSet(string name)
        {
            var result = _shortcutGroupChunksSetFactory();
            result.Name = name;
            result.CreatedAt = _currentTime.Now;
            result.UpdatedAt = result.CreatedAt;
            result.Index = _newIndex++;
            return result;
        }
    }
}
