/*
 * The wizard-tree module classes. ModuleBase holds a node's identity and state and creates its
 * page of type TUI on demand. When the page implements IModuleUI, it is initialized with the
 * component and the module's storage. Initialize must run before UI or Storage is read, since both
 * use _component. ModuleBaseEx casts that storage to a typed field during Initialize.
 * BasePreRequisitesModule derives its state and its name from that storage.
 */
using System;
using System.Windows.Forms;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.Shared.Classes
{
    /// <summary>
    /// A node of the wizard tree (id, parent id, order among its siblings, help page) with the page
    /// of type TUI, created when first shown.
    /// </summary>
    public class ModuleBase<TUI> : IModule where TUI : Control, new()
    {
        private readonly string _id;
        private readonly string _parentId;
        private readonly double _order;
        private readonly string _name;
        private readonly string _helpUrl;
        /// <summary>
        /// Returned by the base ModuleState; subclasses may compute the state instead, as
        /// BasePreRequisitesModule does.
        /// </summary>
        private ModuleStateEnum _moduleState = ModuleStateEnum.Default;
        /// <summary>
        /// Created lazily by UI; RefreshUI does nothing until it exists.
        /// </summary>
        private TUI _ui;
        protected IConfigurationComponent _component;

        public ModuleBase(string id, string parentId, double order, string name, string helpUrl)
        {
            _id = id;
            _parentId = parentId;
            _order = order;
            _name = name;
            _helpUrl = helpUrl;
        }

        public event Proc BackgroundOperationStartedEvent;

        public string Id
        {
            get { return _id; }
        }

        public string ParentId
        {
            get { return _parentId; }
        }

        public double Order
        {
            get { return _order; }
        }

        public string Name
        {
            get { return _name; }
        }

        public virtual string DisplayName
        {
            get { return _name; }
        }

        public string HelpUrl
        {
            get { return _helpUrl; }
        }

        public IConfigurationComponent Component
        {
            get { return _component; }
        }

        public virtual ModuleStateEnum ModuleState
        {
            get { return _moduleState; }
            set { _moduleState = value; }
        }

        public virtual bool IsModuleEnabled
        {
            get { return true; }
        }

        public virtual string WarningReason
        {
            get { return string.Empty; }
        }

        public virtual string DisableReason
        {
            get { return string.Empty; }
        }

        public virtual void Initialize(IConfigurationComponent component)
        {
            _component = component;
        }

        /// <summary>The storage this module shows: its own when the component provides one.</summary>
        public object Storage
        {
            get
            {
                IModuleStorageProvider provider = _component as IModuleStorageProvider;
                // A component that implements IModuleStorageProvider can give each module its own
                // storage. A null from the provider, or a component without the interface, falls
                // back to the component's shared storage.
                return (provider == null ? null : provider.GetModuleStorage(this)) ?? _component.Storage;
            }
        }

        public Control UI
        {
            get
            {
                // A disposed page is replaced by a new one, which is initialized again with the
                // current storage; earlier control state is not carried over.
                if (_ui == null || _ui.IsDisposed)
                {
                    _ui = new TUI();
                    IModuleUI moduleUI = _ui as IModuleUI;
                    if (moduleUI != null)
                    {
                        moduleUI.Initialize(_component, Storage);
                    }
                }
                return _ui;
            }
        }

        public void RefreshUI()
        {
            IModuleUI moduleUI = _ui as IModuleUI;
            // Skipped when the page was never created or has been disposed, so refreshing never
            // creates a page.
            if (moduleUI != null && !_ui.IsDisposed)
            {
                moduleUI.RefreshData();
            }
        }

        public virtual void OnNextClicked()
        {
        }

        protected void OnBackgroundOperationStarted()
        {
            TraceHelper.Debug($"Module {_id}: background operation started");
            // Checked for null because an event with no subscribers is null.
            if (BackgroundOperationStartedEvent != null)
            {
                BackgroundOperationStartedEvent();
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// A module that reads its component's storage as TStorage.
    /// </summary>
    public class ModuleBaseEx<TUI, TStorage> : ModuleBase<TUI> where TUI : Control, new()
    {
        protected TStorage _storage;

        public ModuleBaseEx(string id, string parentId, double order, string name, string helpUrl)
            : base(id, parentId, order, name, helpUrl)
        {
        }

        public override void Initialize(IConfigurationComponent component)
        {
            base.Initialize(component);
            // Runs after base.Initialize so Storage can see _component. The cast throws
            // InvalidCastException if the storage is not a TStorage.
            _storage = (TStorage)Storage;
        }
    }

    /// <summary>
    /// The prerequisites page of a component: its state follows the storage's ArePreRequisitesMet.
    /// </summary>
    public class BasePreRequisitesModule<TUI, TStorage> : ModuleBaseEx<TUI, TStorage>
        where TUI : Control, new()
        where TStorage : IBaseInfoStorage
    {
        public const string PreRequisitesName = "Prerequisites";

        public BasePreRequisitesModule(string id, string parentId, double order, string helpUrl)
            : base(id, parentId, order, PreRequisitesName, helpUrl)
        {
        }

        public override ModuleStateEnum ModuleState
        {
            // The getter ignores any state that was set and always computes it: OK when
            // prerequisites are met, otherwise Warning. The setter only stores the value in the
            // base field.
            get { return _storage.ArePreRequisitesMet ? ModuleStateEnum.OK : ModuleStateEnum.Warning; }
            set { base.ModuleState = value; }
        }

        public override string WarningReason
        {
            // The warning text is read from the shared resources and does not depend on the state;
            // the host pairs it with ModuleState.
            get { return ResourceSharedHelper.PreRequisitesAreNotMet; }
        }

        /// <summary>A page showing a storage of its own (one of several instances) is named after it.</summary>
        public override string DisplayName
        {
            get
            {
                object storage = Storage;
                // A page showing the component's own storage keeps the plain name. One showing a
                // separate storage appends that storage's ToString: a storage printing "Instance
                // A" gives "Prerequisites - Instance A".
                return storage == null || ReferenceEquals(storage, Component.Storage) ? base.DisplayName : base.DisplayName + " - " + storage;
            }
        }
    }
}
