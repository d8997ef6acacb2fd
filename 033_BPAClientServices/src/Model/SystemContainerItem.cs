/*
 * Client-side container view model. Its children live in a list that is either passed in or
 * created empty, and its EntryID is built once from the given type, scope and id. Deleting
 * children removes them from that list and raises a ChildItems change so bound views re-read it.
 * Refresh raises the same change without touching the list. APIItem, Error and HasErrors are plain
 * holders, and the configure and delete commands are built anew on each read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BPAClientServices.Interfaces;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Client-side container (system root, tool lists, tool categories) holding items that were
    /// built in memory; it is identified by an entry type, scope and id so that shortcuts can point
    /// at it.
    /// </summary>
    public class SystemContainerItem : SystemItem, ISystemContainerItem, IAPIItem, IIconIndexProvider
    {
        private readonly IList<ISystemItem> _childItems;
        private readonly EntryID _eid;
        private readonly int _iconIndex;
        private object _apiItem;

        public SystemContainerItem(string displayName, IList<ISystemItem> coll, Guid type, int scope, uint id, int iconIndex)
            : base(displayName)
        {
            // A null list becomes an empty ObservableCollection, so ChildItems is never null and
            // the delete methods always have a list to remove from.
            _childItems = coll ?? new ObservableCollection<ISystemItem>();
            // The scope integer is cast straight to EntryScopeEnum, so a value outside the enum is
            // kept as it is.
            _eid = new EntryID((EntryScopeEnum)scope, type, id);
            _iconIndex = iconIndex;
        }

        /// <summary>
        /// Every container built through this constructor gets the same EntryID values, so APIID
        /// alone cannot tell such containers apart.
        /// </summary>
        public SystemContainerItem(string displayName, IList<ISystemItem> coll)
            : this(displayName, coll, Guid.Empty, 0, 0, 0)
        {
        }

        public SystemContainerItem(IList<ISystemItem> coll)
            : this(null, coll)
        {
        }

        public virtual IList<ISystemItem> ChildItems => _childItems;

        public virtual void Refresh()
        {
            OnPropertyChanged(nameof(ChildItems));
        }

        public virtual int IconIndex => _iconIndex;

        public virtual EntryID APIID => _eid;

        public object APIItem
        {
            get => _apiItem;
            set
            {
                _apiItem = value;
                OnPropertyChanged(nameof(APIItem));
            }
        }

        public System.Exception Error { get; set; }

        public bool HasErrors { get; set; }

        public virtual bool CanOpenAnother => true;

        public virtual bool ModalMode => true;

        public virtual ICommand CmdConfigure =>
            ViewModelBase.Commands.RelayCmdFactory.CreateConfigurationCommand<SystemItem>(item => item, item => true, true, this);

        /// <summary>
        /// The can-execute check returns false for both delete commands, so bound controls stay
        /// disabled. DeleteChildItem and DeleteChildItems still act when called directly or from an
        /// override.
        /// </summary>
        public virtual ICommand CmdDeleteItems =>
            ViewModelBase.Commands.RelayCmdFactory.CreateCommand<IList>(DeleteChildItems, items => false, this);

        public virtual ICommand CmdDeleteItemGeneric =>
            ViewModelBase.Commands.RelayCmdFactory.CreateCommand<ISystemItem>(DeleteChildItem, item => false, this);

        public virtual void DeleteChildItem(ISystemItem item)
        {
            _childItems.Remove(item);
            OnPropertyChanged(nameof(ChildItems));
        }

        public virtual void DeleteChildItems(IList items)
        {
            // Each entry is cast to ISystemItem, so the list must hold only such items or the cast
            // throws.
            foreach (ISystemItem item in items)
                _childItems.Remove(item);
            OnPropertyChanged(nameof(ChildItems));
        }
    }
}
