/*
 * Gives the current user's list of shortcut groups and creates new groups for that user. The user
 * is looked up from the provider on every call instead of being kept. Enumeration wraps each group
 * from the repository in a group object whose edge points to that user's native entry id.
 * Constructing this class writes to the store when the user has no groups yet.
 */
using FennoRen.Bpa.BpaApi.Generics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal class ShortcutGroups : IShortcutGroups
    {
        private readonly ICurrentUserProvider _currentUserProvider;
        private readonly Func<IEntryChunksSet, IShortcutGroupChunksSet> _shortcutGroupChunksSetFactory;
        private readonly CreateShortcutGroupFactory _shortcutGroupFactory;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly IShortcutGroupDataRepository _shortcutGroupDataRepository;
        private readonly IShortcutNamingPolicy _namingPolicy;
        private readonly IShortcutGroupCreationService _shortcutGroupCreator;

        public ShortcutGroups(ICurrentUserProvider currentUserProvider, IConfigStore configStore, Func<IEntryChunksSet, IShortcutGroupChunksSet> shortcutGroupChunksSetFactory, CreateShortcutGroupFactory shortcutGroupFactory, IShortcutGroupDataRepository shortcutGroupDataRepository, IShortcutNamingPolicy namingPolicy, IShortcutGroupCreationService shortcutGroupCreator, StoreEdgeFactory storeEdgeFactory)
        {
            _currentUserProvider = currentUserProvider;
            _shortcutGroupFactory = shortcutGroupFactory;
            _shortcutGroupChunksSetFactory = shortcutGroupChunksSetFactory;
            _shortcutGroupDataRepository = shortcutGroupDataRepository;
            _namingPolicy = namingPolicy;
            _shortcutGroupCreator = shortcutGroupCreator;
            _storeEdgeFactory = storeEdgeFactory;
            var currentUser = _currentUserProvider.GetCurrentUser();
            // Count enumerates all of the user's groups; zero means no group exists yet, so a
            // default group named Shortcuts is created and saved.
            if (_shortcutGroupDataRepository.ListItems(currentUser).Count() == 0)
            {
                // This call must come after every field above is set, because it uses the naming
                // policy, the creator and the user provider. Through CreateNewOnStore, this sole
                // group's provisional index 9999 is renumbered to 0.
                CreateShortcutGroup("Shortcuts");
            }
        }

        public IEnumerator<IShortcutGroup> GetEnumerator()
        {
            var currentUser = _currentUserProvider.GetCurrentUser();
            IEnumerable<IShortcutGroup> items =
                from e in _shortcutGroupDataRepository.ListItems(currentUser)
                let shortcutEdgeId =
                    _storeEdgeFactory(e.Item1, currentUser.NativeUser.EntryId)
                select _shortcutGroupFactory(shortcutEdgeId, e.Item2);

            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IShortcutGroup CreateShortcutGroup(string name)
        {
            _namingPolicy.ValidateName(name);
            // The group is written immediately, which also renumbers the user's groups;
            // NewShortcutGroup below leaves the store untouched until Save.
            return _shortcutGroupCreator.CreateNewOnStore(_currentUserProvider.GetCurrentUser().NativeUser.EntryId, name);
        }

        public IShortcutGroup NewShortcutGroup(string name)
        {
            _namingPolicy.ValidateName(name);
            return _shortcutGroupCreator.CreateNewInMemory(_currentUserProvider.GetCurrentUser().NativeUser.EntryId, name);
        }
    }
}
