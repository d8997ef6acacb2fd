/*
 * Base for container items that wrap an API object: it holds the wrapped object, session, task
 * queue and child list, and tracks error and editable state with change notifications. Deleting
 * children calls Delete on each child's API object when it is an IEntryManager, then raises a
 * ChildItems change so views read the list again. The configure and delete commands are built by
 * RelayCmdFactory each time their property is read, and both delete commands are enabled according
 * to CanOpenAnother.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Internal;
using Task = System.Threading.Tasks.Task;

#nullable enable

namespace BPAClientServices.Model.Containers
{
    public abstract class APIContainerItemBase : SystemItem, ISystemContainerItem, IAPIItem, ISystemIsBusy,
        ISystemContainerItemBase
    {
        #region Fields

        /// <summary>
        /// Wrapped API object; a null value at construction marks the item as new.
        /// </summary>
        protected object? ApiItem;

        /// <summary>
        /// Queue through which CallAPI runs every API task.
        /// </summary>
        protected ITaskProcessor TaskQueue;
        private bool _fault;

        /// <summary>
        /// Child list owned by subclasses; APIContainerItem creates it lazily and refreshes it.
        /// </summary>
        internal protected IList<ISystemItem>? _childitems;

        /// <summary>
        /// When not default, this ID takes precedence over the one read from ApiItem.
        /// </summary>
        protected EntryID _eiditem;

        protected IBpaSession? _session;

        private bool _isEditable;

        #endregion

        #region Properties

        public abstract IList<ISystemItem> ChildItems { get; }

        #endregion

        #region Constructors

        protected APIContainerItemBase(IBpaSession? session, string? displayName, object? apiItem,
            ITaskProcessor taskQueue) : base(displayName)
        {
            ApiItem = apiItem;

            TaskQueue = taskQueue;

            _session = session;

            NewItem = apiItem == null;
        }

        #endregion

        #region Methods

        protected void CallAPI(Task t)
        {
            TaskQueue.Process(t);
        }

        /// <summary>
        /// Only raises a notification; any fetch happens when a listener reads ChildItems in
        /// response.
        /// </summary>
        public virtual void Refresh()
        {
            OnPropertyChanged(nameof(ChildItems));
        }

        public virtual void DeleteChildItem(ISystemItem item)
        {
            DeleteChildItemInternal(item);

            OnPropertyChanged(nameof(ChildItems));
        }

        /// <summary>
        /// Children that are not IAPIItem, or whose API object is not an IEntryManager, are skipped
        /// without error.
        /// </summary>
        private static void DeleteChildItemInternal(ISystemItem item)
        {
            if (
                item is IAPIItem apiItem &&
                apiItem.APIItem is IEntryManager ieu)
            {
                ieu.Delete();
            }
        }

        public virtual void DeleteChildItems(IList items)
        {
            // Every entry is cast to ISystemItem, and an exception from one Delete ends the loop
            // before the notification is raised.
            foreach (ISystemItem item in items)
            {
                DeleteChildItemInternal(item);
            }

            OnPropertyChanged(nameof(ChildItems));
        }

        #endregion

        #region Other Members

        public virtual object? APIItem
        {
            get => ApiItem;
            set
            {
                // Compares references, so assigning the same object does nothing, while an equal
                // but distinct object still triggers the update.
                if (ApiItem != value)
                {
                    ApiItem = value;

                    HasErrors = false;

                    // An empty property name tells listeners that all properties changed, since
                    // the wrapped object affects many of them.
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;

                OnPropertyChanged(nameof(IsEditable));
            }
        }

        public override string? DisplayName
        {
            get => base.DisplayName;
            set
            {
                // Any assignment leaves edit mode, even when the name is unchanged.
                IsEditable = false;

                if (base.DisplayName == value)
                {
                    return;
                }

                base.DisplayName = value;

                OnPropertyChanged(nameof(DisplayName));
            }
        }

        #region IAPIItem Members

        /// <summary>
        /// Falls back to the entry ID of ApiItem when it is an IEntry, passing null to EntryID
        /// otherwise.
        /// </summary>
        public virtual EntryID? APIID =>
            _eiditem != default
                ? _eiditem
                : new EntryID((ApiItem as IEntry)?.EntryId);

        public System.Exception? Error { get; set; }

        public bool HasErrors
        {
            get => _fault;
            set
            {
                if (_fault != value)
                {
                    _fault = value;

                    OnPropertyChanged(nameof(HasErrors));
                    // Error raises no notification of its own, so it is announced here together
                    // with the flag.
                    OnPropertyChanged(nameof(Error));
                }
            }
        }

        #endregion

        #region ISystemContainerItemBase Members

        public virtual bool CanOpenAnother => true;

        public virtual bool ModalMode => true;

        /// <summary>
        /// A new command is created on every read of this property.
        /// </summary>
        public virtual ICommand CmdConfigure =>
            RelayCmdFactory.CreateConfigurationCommand<SystemItem>(item => item,
                CanBeConfigured, true, this);

        protected virtual bool CanBeConfigured(object? item)
        {
            // Refuses configuration only for a ToolStepConfig item while ToolStepDecision reports
            // that configuration is in progress.
            return !(item is ToolStepConfig) || !ToolStepDecision.IsBeingConfigured;
        }

        /// <summary>
        /// The confirmation text uses the list count; for example, three selected items give "Do
        /// you want to delete 3 items?".
        /// </summary>
        public virtual ICommand CmdDeleteItems =>
            RelayCmdFactory.CreateConfirmationCommand<IList>(DeleteChildItems
                , item => CanOpenAnother,
                "Confirm items to delete"
                , items => $"Do you want to delete {items.Count} items?",
                true);

        public virtual ICommand CmdDeleteItemGeneric =>
            RelayCmdFactory.CreateConfirmationCommand<SystemItem>(DeleteChildItem, item => CanOpenAnother,
                "Confirm delete", item => "Do you want to delete '" + item.DisplayName + "'?", true);

        #endregion

        #endregion
    }
}
