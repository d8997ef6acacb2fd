/*
 * Wraps a shortcut API object as a renameable tree item. The kind of item the shortcut targets is
 * worked out from the target entry's type and scope. That result decides which icon lookup is used
 * and how ShortcutPointsTo compares candidate items. Renaming writes the new name to the API
 * object and saves it, and rolls back on failure.
 */
using System;
using System.Linq;
using System.Windows.Input;
using BPAClientServices.Helpers;
using BPAClientServices.Interfaces;
using BPAClientServices.Model.Containers;
using BPAClientServices.Model.Workspace;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.Exceptions;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public class SystemShortcutItem : SystemApiItem, IEditableItem
    {
        private readonly IGlobalProvidersIcons _globalProvidersIcons;
        private readonly ICategoriesIcons _categoriesIcons;
        private readonly IConfigProvidersIcons _configProvidersIcons;
        private readonly IRegistryProviders _registryProviders;
        private bool _isEditable;

        public SystemShortcutItem(string name, object apiItem, IGlobalProvidersIcons globalProvidersIcons,
            ICategoriesIcons categoriesIcons, IConfigProvidersIcons configProvidersIcons, IRegistryProviders registryProviders) : base(name, apiItem)
        {
            _globalProvidersIcons = globalProvidersIcons;
            _categoriesIcons = categoriesIcons;
            _configProvidersIcons = configProvidersIcons;
            _registryProviders = registryProviders;

            // Leaves edit mode first. An unchanged name does nothing. An empty name or a failing
            // Save restores the old name on both the API object and DisplayName, sets args.Cancel,
            // and rethrows the message as a UIValidationException. The empty-name check throws
            // inside the try so it takes the same rollback path.
            CmdRename = RelayCmdFactory.CreateCommand<TextChangeEventArgs>(args =>
            {
                IsEditable = false;

                var oldValue = ApiShortcut.Name;
                if (oldValue == args.NewValue)
                    return;

                try
                {
                    if (string.IsNullOrEmpty(args.NewValue))
                    {
                        throw new Exception("Cannot rename Shortcut. Shortcut name cannot be empty.");
                    }

                    ApiShortcut.Name = args.NewValue;
                    DisplayName = ApiShortcut.Name;

                    Save();
                }
                catch (Exception ex)
                {
                    ApiShortcut.Name = oldValue;
                    DisplayName = ApiShortcut.Name;
                    args.Cancel = true;
                    throw new UIValidationException(ex.Message);
                }
            });
        }

        /// <summary>
        /// Recomputed on every read. Folders map by scope, task and user entries map by type, and
        /// all other entries map by scope. A scope with no case gives null.
        /// </summary>
        public Type TargetType
        {
            get
            {
                Type ItemType = null;
                EntryID target = TargetItemId;
                
                if (target.Type == EntryType.ETGUID_FOLDER)
                {
                    switch (target.Scope)
                    {
                        case EntryScopeEnum.ENTRY_SCOPE_PUBLIC:
                            ItemType = typeof(FolderViewModel);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_FUNCTION:
                            ItemType = typeof(ContainerFunctions);
                            break;
                        // A folder in the formula scope maps to the formula container, while a
                        // non-folder in the same scope maps to SystemFormulaItem further down.
                        case EntryScopeEnum.ENTRY_SCOPE_FORMULA:
                            ItemType = typeof(ContainerFormulas);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_GLOBAL:
                            ItemType = typeof(ContainerVariables);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_MEMPROV:
                            ItemType = typeof(ContainerMemoryProviders);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_AGENT:
                            ItemType = typeof(ContainerAgents);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_CATEGORY:
                        case EntryScopeEnum.ENTRY_SCOPE_SECURITY:
                        case EntryScopeEnum.ENTRY_SCOPE_RUNNING_TOOLS:
                        case EntryScopeEnum.ENTRY_SCOPE_DEVICES:
                            ItemType = typeof(SystemContainerItem);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_USERS:
                            ItemType = typeof(ContainerSystemUsers);
                            break;
                    }
                }
                else if (target.Type == EntryType.ETGUID_TASK)
                {
                    ItemType = typeof(TaskViewModel);
                }
                else if (target.Type == EntryType.ETGUID_USER)
                {
                    ItemType = typeof(SystemUser);
                }
                else
                {
                    // For non-folder entries, the public, category and security scopes have no
                    // case here, so they give null.
                    switch (target.Scope)
                    {
                        case EntryScopeEnum.ENTRY_SCOPE_GLOBAL:
                            ItemType = typeof(SystemVariableItem);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_TOOLS:
                        case EntryScopeEnum.ENTRY_SCOPE_FACTORY:
                        case EntryScopeEnum.ENTRY_SCOPE_MEMPROV:
                        case EntryScopeEnum.ENTRY_SCOPE_SRCTOOLS:
                        case EntryScopeEnum.ENTRY_SCOPE_SRCEXTTOOLS:
                            ItemType = typeof(ToolModule);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_USERS:
                            ItemType = typeof(SystemUser);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_FORMULA:
                            ItemType = typeof(SystemFormulaItem);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_FUNCTION:
                            ItemType = typeof(SystemFunctionItem);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_RUNNING_TOOLS:
                        case EntryScopeEnum.ENTRY_SCOPE_DEVICES:
                            ItemType = typeof(SystemContainerItem);
                            break;
                        case EntryScopeEnum.ENTRY_SCOPE_AGENT:
                            ItemType = typeof(AgentModel);
                            break;
                    }
                }
                return ItemType;
            }
        }

        public object ShortcutIcon
        {
            get
            {
                // For tool targets, the target's type GUID may be a runtime CLSID. In that case
                // the provider whose ProviderRuntimeCLSID matches is found and its config CLSID is
                // used for the icon lookup instead.
                if (typeof(ToolModuleBase).IsAssignableFrom(TargetType))
                {
                    //if we show icon for tool contained in System/Plugins/Plugin/Tools, we need CLSID of runtime module
                    var id = TargetItemId.Type;
                    // The lists are searched in the order Providers, MemoryProviders,
                    // EventProviders, so an earlier list wins when two providers share a runtime
                    // CLSID.
                    var providerRegistryData =
                        _registryProviders.Enumerate("Providers")
                            .Concat(_registryProviders.Enumerate("MemoryProviders"))
                            .Concat(_registryProviders.Enumerate("EventProviders"))
                            .FirstOrDefault(t => t.ProviderRuntimeCLSID == id);
                    if (providerRegistryData != null) id = providerRegistryData.ProviderConfigCLSID;
                    
                    //get provider icon
                    var icon = _globalProvidersIcons.Get(id) ?? _configProvidersIcons.Get(id);

                    return icon;
                }
                // This check must stay ahead of the next one, because both test for
                // SystemContainerItem. Category shortcuts look up by ToolCategoryName, other
                // containers by the shortcut's Name.
                if (TargetType == typeof (SystemContainerItem) && IsToolCategoryShortcut)
                {
                    return _categoriesIcons.Get(ApiShortcut.ToolCategoryName);
                }
                if (TargetType == typeof(SystemContainerItem))
                {
                    return _categoriesIcons.Get(ApiShortcut.Name);
                }
                return null;
            }
        }

        public int Index
        {
            get { return ApiShortcut.Index; }
            // Index raises PropertyChanged, unlike IconIndex.
            set
            {
                ApiShortcut.Index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        public int IconIndex
        {
            get { return ApiShortcut.IconIndex; }
            set { ApiShortcut.IconIndex = value; }
        }

        public bool IsToolCategoryShortcut
        {
            // A shortcut counts as a tool category shortcut whenever its category icon GUID is not
            // empty.
            get { return ApiShortcut.ToolCategoryIconGuid != Guid.Empty; }
        }

        /// <summary>
        /// Uses `as`, so this returns null when APIItem is not an IShortcut.
        /// </summary>
        public IShortcut ApiShortcut { get { return APIItem as IShortcut; } }

        public EntryID TargetItemId
        {
            // Builds a new EntryID from the shortcut's target on every read.
            get { return new EntryID(((IShortcut)ApiItem).TargetItemId); }
        }

        public override EntryID APIID
        {
            get { return new EntryID(((IShortcut)ApiItem).EntryId); }
        }

        public ICommand CmdRename { get; }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                OnPropertyChanged(nameof(IsEditable));
            }
        }

        /// <summary>
        /// Container targets match on the item's runtime type. Tool targets match when any of the
        /// tool, runtime or config GUIDs equals the target's type GUID; for example, a ToolModule
        /// whose ConfigGuid is G matches a target of type G. Other targets whose type implements
        /// ISystemId compare APIID with TargetItemId.
        /// </summary>
        public bool ShortcutPointsTo(object item)
        {
            if (TargetType == typeof(ContainerVariables) && item is ContainerVariables)
                return true;
            if (TargetType == typeof(ContainerFormulas) && item is ContainerFormulas)
                return true;
            if (TargetType == typeof(ContainerFunctions) && item is ContainerFunctions)
                return true;
            if (TargetType == typeof(ContainerSystemUsers) && item is ContainerSystemUsers)
                return true;

            if (TargetType == typeof(ToolModule))
            {
                var i = item as ToolModule;
                // An item that is not a ToolModule falls through to the ISystemId comparison
                // below.
                if (i != null)
                    return i.ToolGuid == TargetItemId.Type || i.RuntimeGuid == TargetItemId.Type || i.ConfigGuid == TargetItemId.Type;
            }

            if (typeof(ISystemId).IsAssignableFrom(TargetType))
            {
                var i = item as ISystemId;
                if (i != null && TargetItemId == i.APIID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the shortcut through its IEntryManager interface. The rename command calls this
        /// after changing the name.
        /// </summary>
        public void Save()
        {
            ((IEntryManager)ApiShortcut).Save();
        }
    }
}
