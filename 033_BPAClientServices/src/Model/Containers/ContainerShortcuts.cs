/*
 * Presents shortcut groups as a tree node that wraps either the collection of all shortcut groups
 * (the root) or one group. Children load through a background task: the ChildItems getter
 * schedules GetChildItems and merges each finished result into one observable collection kept in
 * _childitems. Root children are further ContainerShortcuts made by the injected factory, and
 * group children are SystemShortcutItem wrappers. Every shortcut creation goes through
 * CreateApiShortcut, which picks the target group and refreshes it afterwards. CreateShortcut
 * decides the entry id and icon for each kind of source item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using BPAClientServices.Exceptions;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;
using BPAClientServices.Model.Workspace;

namespace BPAClientServices.Model.Containers
{
    public class ContainerShortcuts : APIContainerItem
    {
        /// <summary>
        /// apiShortcuts is either the whole IShortcutGroups collection or a single IShortcutGroup,
        /// and it is null when CreateChildItem builds a group that is not yet on the server; the
        /// icon and provider services are kept only to pass on to child shortcut items.
        /// </summary>
        public ContainerShortcuts(string displayName, object apiShortcuts, FennoRen.Bpa.BpaApi.IBpaSession session,
            ITaskProcessor taskQueue, IGlobalProvidersIcons globalProvidersIcons, ICategoriesIcons categoriesIcons,
            IConfigProvidersIcons configProvidersIcons, IRegistryProviders registryProviders, ContainerShortcutsFactory containerShortcutsFactory)
            : base(session, displayName, apiShortcuts, taskQueue)
        {
            _globalProvidersIcons = globalProvidersIcons;
            _categoriesIcons = categoriesIcons;
            _configProvidersIcons = configProvidersIcons;
            _registryProviders = registryProviders;
            _containerShortcutsFactory = containerShortcutsFactory;
            // Only a single group has an entry id; a root container leaves _eiditem unset.
            if (apiShortcuts is FennoRen.Bpa.BpaApi.IShortcutGroup)
            {
                _eiditem = new EntryID(((FennoRen.Bpa.BpaApi.IShortcutGroup)apiShortcuts).EntryId);
            }

            // Editing mode is always turned off first, and an unchanged name returns without
            // saving. On any failure, including an empty name, the old name is restored,
            // args.Cancel is set so the editor rejects the text, and the error is rethrown as a
            // UIValidationException with the client name.
            CmdRename = RelayCmdFactory.CreateCommand((Action<TextChangeEventArgs>)(args =>
            {
                IsEditable = false;
                var name = ApiShortcutGroup.Name;
                if (name == args.NewValue)
                    return;
                try
                {
                    if (string.IsNullOrEmpty(args.NewValue))
                        throw new Exception("Cannot rename Shortcut Group. Group name cannot be empty.");
                    // The name is assigned before Save, so a failing Save is undone by the catch
                    // block, which writes the old name back.
                    ApiShortcutGroup.Name = args.NewValue;
                    DisplayName = ApiShortcutGroup.Name;
                    ((FennoRen.Bpa.BpaApi.IEntryManager)ApiShortcutGroup).Save();
                }
                catch (Exception ex) // renaming failed - reset client DisplayName and use UIValidation Exception
                {
                    ApiShortcutGroup.Name = name;
                    DisplayName = ApiShortcutGroup.Name;
                    args.Cancel = true;
                    throw new UIValidationException(ex.Message, OemService.Instance.ClientName);
                }
            }));
        }

        /// <summary>
        /// Returns null when this container wraps the root group collection.
        /// </summary>
        public FennoRen.Bpa.BpaApi.IShortcutGroup ApiShortcutGroup => ApiItem as FennoRen.Bpa.BpaApi.IShortcutGroup;

        /// <summary>
        /// CreateApiShortcut reads this flag on root children to choose which group receives a new
        /// shortcut.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public override IList<ISystemItem> ChildItems
        {
            get
            {
                // The getter starts work only when no load task exists or the previous one has
                // finished; while a load is running, it returns the current collection unchanged.
                if (_taskChildEnum != null && _taskChildEnum.IsCompleted || _taskChildEnum == null)
                {
                    // On the very first read there is no task and no collection, so neither branch
                    // runs: a load is only scheduled and null is returned. The first successful
                    // result then becomes the collection.
                    if (_taskChildEnum != null && !_taskChildEnum.IsFaulted && _childitems == null)
                    {
                        _childitems = new System.Collections.ObjectModel.ObservableCollection<ISystemItem>(_taskChildEnum.Result);
                    }
                    // Server might reply with an error
                    else if (_childitems != null)
                    {
                        try
                        {
                            // Later results are merged into the same collection instance, so bound
                            // views stay attached. Result on a faulted task throws, and that error
                            // is stored in Error and HasErrors instead of propagating.
                            MergeLists(_taskChildEnum.Result, _childitems);
                        }
                        catch (Exception ex)
                        {
                            Error = ex;
                            HasErrors = true;
                        }
                    }

                    // Each completed pass schedules a fresh load, so every read after completion
                    // triggers another round trip.
                    _taskChildEnum = PrepareAPICall(_taskChildEnum, GetChildItems, "ChildItems", _childitems);
                    CallAPI(_taskChildEnum);
                }

                return _childitems;
            }
        }

        /// <summary>
        /// Looks for a provider whose GlobalClsId matches, checking event, action and memory
        /// providers in that order and stopping at the first match. Event and memory matches supply
        /// Scope and ConfigClsId; an action match supplies only RuntimeClsId and leaves Scope at
        /// ESCOPE_MAIN. With no match, the result is ESCOPE_MAIN, Id 0 and Guid.Empty.
        /// </summary>
        private void GetProviderEntry(Guid toolGuid, out EntryID entryId)
        {
            var entry = new EntryID
            {
                Scope = FennoRen.Bpa.BpaApi.EntryScopeEnum.ESCOPE_MAIN,
                Id = 0,
                Type = Guid.Empty
            };
            foreach (FennoRen.Bpa.BpaApi.IProvider ep in _session.Providers.EventProviders)
            {
                if (ep.GlobalClsId == toolGuid)
                {
                    entry.Scope = ep.Scope;
                    entry.Type = ep.ConfigClsId;
                    break;
                }
            }

            // Guid.Empty in Type is the "not found yet" signal that lets the search continue into
            // the next provider list.
            if (entry.Type == Guid.Empty)
            {
                foreach (FennoRen.Bpa.BpaApi.IProvider ap in _session.Providers.ActionProviders)
                {
                    if (ap.GlobalClsId == toolGuid)
                    {
                        entry.Type = ap.RuntimeClsId;
                        break;
                    }
                }
            }

            if (entry.Type == Guid.Empty)
            {
                foreach (FennoRen.Bpa.BpaApi.IProvider mp in _session.Providers.MemoryProviders)
                {
                    if (mp.GlobalClsId == toolGuid)
                    {
                        entry.Scope = mp.Scope;
                        entry.Type = mp.ConfigClsId;
                        break;
                    }
                }
            }

            entryId = entry;
        }

        /// <summary>
        /// Updates existingData in place to match newData and returns true if anything was removed,
        /// added or re-indexed. For example, existing {A, B} and new {B, C} remove A, add C, and
        /// copy B's Index if it differs.
        /// </summary>
        protected bool MergeLists(IList<ISystemItem> newData, IList<ISystemItem> existingData)
        {
            // Items are keyed by APIID when they have one and by the item object otherwise.
            // Dictionary.Add throws on a duplicate key, so existingData must not hold two items
            // with the same APIID.
            var existingDic = new Dictionary<object, ISystemItem>();

            // Creating the dictionary
            foreach (IAPIItem item in existingData)
            {
                if (item.APIID != null)
                {
                    existingDic.Add(item.APIID, (ISystemItem)item);
                }
                else
                {
                    existingDic.Add(item, (ISystemItem)item);
                }
            }

            // Removing of obsolete items from existingData
            var itemsToRemove = existingDic.Values.Where(p1=>!newData.Any(p2=> ((IAPIItem)p1).APIID!=null?((IAPIItem)p1).APIID==((IAPIItem)p2).APIID:p1 == p2)).ToList();
            bool hasChanges = itemsToRemove.Count > 0;
            foreach (ISystemItem item in itemsToRemove)
            {
                existingData.Remove(item);
            }

            // Adding new items or update existing items with state changes.
            foreach (ISystemItem item in newData)
            {
                var apiItem = (IAPIItem)item;
                if (apiItem.APIID != null)
                {
                    if (!existingDic.ContainsKey(apiItem.APIID))
                    {
                        existingData.Add(item);
                        hasChanges = true;
                    }
                    else
                    {
                        // A matched item keeps its existing instance, and only a
                        // SystemShortcutItem's Index is copied from the new data.
                        if(existingDic[apiItem.APIID] is SystemShortcutItem &&  (existingDic[apiItem.APIID] as SystemShortcutItem).Index != (item as SystemShortcutItem).Index)
                        {
                            (existingDic[apiItem.APIID] as SystemShortcutItem).Index = (item as SystemShortcutItem).Index;
                            hasChanges = true;
                        }
                    }
                }
                else
                {
                    // Items without an APIID are looked up by the item itself, so new instances of
                    // such items are always added.
                    if (!existingDic.ContainsKey(apiItem))
                    {
                        existingData.Add(item);
                        hasChanges = true;
                    }
                }
            }
            return hasChanges;
        }

        /// <summary>
        /// Nothing is added to a collection here. The method returns the wrapped API object if it
        /// is both an IShortcut and an ISystemItem, and null otherwise. Every caller in this class
        /// discards the result.
        /// </summary>
        public override ISystemItem AddChildItem(IAPIItem itemContainer)
        {
            return itemContainer.APIItem as FennoRen.Bpa.BpaApi.IShortcut as ISystemItem;
        }

        /// <summary>
        /// Creates a view model that is not yet attached to the server. A group request requires
        /// the root collection and is named uniquely against the existing group names. A shortcut
        /// is named uniquely within this group, or within the first group when called on the root.
        /// </summary>
        public ISystemItem CreateChildItem<T>()
        {
            if (typeof(T) == typeof(ContainerShortcuts))
            {
                var groups = (FennoRen.Bpa.BpaApi.IShortcutGroups)ApiItem;
                var newGroupName = NameService.GenerateUniqueName<FennoRen.Bpa.BpaApi.IShortcutGroup>("New Group", groups.ToList(),
                    (p, name) => p.Name == name);
                return _containerShortcutsFactory(newGroupName, null);
            }
            var group = ApiItem as FennoRen.Bpa.BpaApi.IShortcutGroup;
            if (group == null)
            {
                var groups = (FennoRen.Bpa.BpaApi.IShortcutGroups)ApiItem;
                if (groups.Any())
                {
                    group = groups.First();
                }
            }
            var newName = NameService.GenerateUniqueName<FennoRen.Bpa.BpaApi.IShortcut>("New shortcut", group.ToList(), (p, name) => p.Name == name);
            return new SystemShortcutItem(newName, null, _globalProvidersIcons, _categoriesIcons,
                _configProvidersIcons, _registryProviders);
        }

        /// <summary>
        /// The root yields one child container per group. A single group reads its shortcuts from
        /// the session's current group list, matched by entry id against this container's APIID.
        /// </summary>
        public override IList<ISystemItem> GetChildItems()
        {
            var shortcutGroups = ApiItem as FennoRen.Bpa.BpaApi.IShortcutGroups;
            var group = ApiItem as FennoRen.Bpa.BpaApi.IShortcutGroup;
            var newShortcutList = new System.Collections.ObjectModel.ObservableCollection<ISystemItem>();
            Thread.Sleep(100);
            if (shortcutGroups != null)
            {
                foreach (var shortcutGroup in shortcutGroups)
                {
                    newShortcutList.Add(_containerShortcutsFactory(shortcutGroup.Name, shortcutGroup));
                }
            }
            else
            {
                group = _session.ShortcutGroups.FirstOrDefault(g => new EntryID(g.EntryId) == APIID);
                // Shortcuts are listed by descending Index; for example, indexes 1, 3 and 2 come
                // out as 3, 2, 1.
                foreach (var shortcut in group.OrderByDescending(g=>g.Index))
                {
                    newShortcutList.Add(new SystemShortcutItem(shortcut.Name, shortcut, _globalProvidersIcons, _categoriesIcons,
                        _configProvidersIcons, _registryProviders));
                }
            }

            return newShortcutList;
        }

        /// <summary>
        /// Creates a server shortcut with the same name and target in this group, or in the first
        /// group when called on the root, using icon index 999 instead of the source's icon.
        /// </summary>
        public void DuplicateShortcut(SystemShortcutItem shortcut)
        {
            var group = ApiItem as FennoRen.Bpa.BpaApi.IShortcutGroup;
            if(group == null)
            {
                var groups = (FennoRen.Bpa.BpaApi.IShortcutGroups)ApiItem;
                if (groups.Any())
                {
                    group = groups.First();
                }
            }
            group.CreateShortcut(shortcut.DisplayName, shortcut.TargetItemId, 999);
        }
        /// <summary>
        /// The wrapper built here is not kept; the new server shortcut shows up through the Refresh
        /// done in CreateApiShortcut and the next ChildItems load.
        /// </summary>
        private void AddShortcut(FennoRen.Bpa.BpaApi.IShortcut apiShortcut)
        {
            var newShortcut = (SystemShortcutItem)CreateChildItem<SystemShortcutItem>();
            newShortcut.APIItem = apiShortcut;
        }

        public void AddSystemItemShortcut(ISystemItem item)
        {
            AddChildItem(CreateShortcut(item));
        }

        /// <summary>
        /// Folders get icon index 2; task shortcuts below get 1.
        /// </summary>
        private FennoRen.Bpa.BpaApi.IShortcut CreateFolderShortcut(FennoRen.Bpa.BpaApi.IFolder folder)
        {
            return CreateEntryShortcut(((FennoRen.Bpa.BpaApi.IEntry)folder).EntryId, folder.Name, 2);
        }

        private FennoRen.Bpa.BpaApi.IShortcut CreateTaskShortcut(FennoRen.Bpa.BpaApi.ITask task)
        {
            return CreateEntryShortcut(((FennoRen.Bpa.BpaApi.IEntry)task).EntryId, task.Name, 1);
        }

        public void AddFolderShortcut(FennoRen.Bpa.BpaApi.IFolder folder)
        {
            AddShortcut(CreateFolderShortcut(folder));
        }

        public void AddTaskShortcut(FennoRen.Bpa.BpaApi.ITask task)
        {
            AddShortcut(CreateTaskShortcut(task));
        }

        public void AddRecycleBinShortcut(ContainerRecycleBin recycleBin)
        {
            AddChildItem(CreateShortcut(recycleBin));
        }

        private FennoRen.Bpa.BpaApi.IShortcut CreateEntryShortcut(FennoRen.Bpa.BpaApi.IEntryId entryId, string name, int iconIndex)
        {
            return CreateApiShortcut(group => group.CreateShortcut(name, new EntryID(entryId), iconIndex));
        }

        /// <summary>
        /// A group container uses its own group. The root uses the first expanded child group, or
        /// else the first child, so its children must already be loaded and non-empty (First throws
        /// on an empty list). After the callback creates the shortcut, the container that received
        /// it is refreshed.
        /// </summary>
        private FennoRen.Bpa.BpaApi.IShortcut CreateApiShortcut(Func<FennoRen.Bpa.BpaApi.IShortcutGroup, FennoRen.Bpa.BpaApi.IShortcut> cb)
        {
            var group = ApiItem as FennoRen.Bpa.BpaApi.IShortcutGroup;
            ContainerShortcuts scs;
            if (group == null)
            {
                // The cast relies on root children being ContainerShortcuts, as GetChildItems
                // produces them.
                scs = _childitems.FirstOrDefault(item => (item as ContainerShortcuts).IsExpanded) as ContainerShortcuts ?? _childitems.First() as ContainerShortcuts;
                group = (FennoRen.Bpa.BpaApi.IShortcutGroup)scs.APIItem;
            }
            else
            {
                scs = this;
            }

            var shortcut = cb(group);
            if (scs != null)
            {
                scs.Refresh();
            }
            return shortcut;
        }

        /// <summary>
        /// Builds the wrapper first and then attaches whatever the callback creates. The source
        /// kinds are tried in order: IAPIItem, ToolModule, TaskViewModel, FolderViewModel and
        /// ContainerRecycleBin. Any other input leaves APIItem null.
        /// </summary>
        public SystemShortcutItem CreateShortcut(object itemToCreateShortcutFor)
        {
            var newShortcut = (SystemShortcutItem)CreateChildItem<SystemShortcutItem>();
            newShortcut.APIItem = CreateApiShortcut(group =>
            {
                var targetItem = itemToCreateShortcutFor as IAPIItem;
                if (targetItem != null)
                {
                    // 999 is used as the icon index unless the item provides its own.
                    var iconIndex = 999;
                    if (targetItem is IIconIndexProvider iconIndexProvider)
                    {
                        iconIndex = iconIndexProvider.IconIndex;
                    }
                    var shortcut = group.CreateShortcut(targetItem.DisplayName, targetItem.APIID, iconIndex);
                    // A tool category also records the icon guid from the provider of its first
                    // child tool, plus the category name, and then saves. This needs at least one
                    // child, and that first child must be a ToolModule.
                    if (itemToCreateShortcutFor is ToolCategoryContainerItem cat)
                    {
                        var entry = new EntryID();
                        GetProviderEntry((cat.ChildItems.First() as ToolModule).ToolGuid, out entry);

                        shortcut.ToolCategoryIconGuid = entry.Type;
                        shortcut.ToolCategoryName = cat.DisplayName;

                        ((FennoRen.Bpa.BpaApi.IEntryManager)shortcut).Save();
                    }
                    return shortcut;
                }
                // Unknown tools fall back to their own ToolGuid as the entry type, and built-in
                // tool scope is stored as tool scope. For example, a tool found only among action
                // providers gets ESCOPE_MAIN and its RuntimeClsId, so IconGuid is set and saved.
                if (itemToCreateShortcutFor is ToolModule tool)
                {
                    var entry = new EntryID();
                    GetProviderEntry(tool.ToolGuid, out entry);
                    if (entry.Type == Guid.Empty)
                    {
                        entry.Type = tool.ToolGuid;
                    }
                    if (entry.Scope == FennoRen.Bpa.BpaApi.EntryScopeEnum.ESCOPE_BUILDIN_TOOL)
                    {
                        entry.Scope = FennoRen.Bpa.BpaApi.EntryScopeEnum.ESCOPE_TOOL;
                    }
                    var iconIndex = 999;
                    if (tool is IIconIndexProvider iconIndexProvider)
                    {
                        iconIndex = iconIndexProvider.IconIndex;
                    }
                    var shortcut = group.CreateShortcut(tool.DisplayName, entry, iconIndex);
                    if (entry.Scope == FennoRen.Bpa.BpaApi.EntryScopeEnum.ESCOPE_DATABASE || entry.Scope == FennoRen.Bpa.BpaApi.EntryScopeEnum.ESCOPE_GLOBAL || entry.Scope == FennoRen.Bpa.BpaApi.EntryScopeEnum.ESCOPE_MAIN)
                    {
                        shortcut.IconGuid = entry.Type;
                        ((FennoRen.Bpa.BpaApi.IEntryManager)shortcut).Save();
                    }
                    return shortcut;
                }
                // Task and folder shortcuts go through CreateTaskShortcut or CreateFolderShortcut,
                // which call CreateApiShortcut again. Group selection and Refresh therefore run a
                // second time inside this callback.
                var entryTask = itemToCreateShortcutFor as TaskViewModel;
                if(entryTask != null)
                {
                    return CreateTaskShortcut(entryTask.Model.Model);
                }
                var folder = itemToCreateShortcutFor as FolderViewModel;
                if(folder != null)
                {
                    return CreateFolderShortcut(folder.Model.Model);
                }
                // The recycle bin always gets the same fixed built-in entry id and icon index.
                var entryRecycle = itemToCreateShortcutFor as ContainerRecycleBin;
                if(entryRecycle != null)
                {
                    var entry = new EntryID()
                    {
                        Id = 3,
                        Type = FennoRen.Bpa.BpaApi.EntryType.ETGUID_RECYCLEBIN,
                        Scope = FennoRen.Bpa.BpaApi.EntryScopeEnum.ESCOPE_BUILDIN
                    };
                    var shortcut = group.CreateShortcut(entryRecycle.DisplayName, entry, 3111);
                    return shortcut;
                }
                return null;
            });
            return newShortcut;
        }

        /// <summary>
        /// Only valid on the root, because ApiItem is cast to the group collection. The view model
        /// is created first, so its generated unique name becomes the server group's name. The
        /// ChildItems notification makes bound views read the getter again, which schedules a
        /// reload.
        /// </summary>
        public ContainerShortcuts CreateShortcutGroup()
        {
            var shortcuts = (FennoRen.Bpa.BpaApi.IShortcutGroups)ApiItem;
            var newShortcutContainer = (ContainerShortcuts)CreateChildItem<ContainerShortcuts>();
            var group = shortcuts.CreateShortcutGroup(newShortcutContainer.DisplayName);
            newShortcutContainer.APIItem = group;
            OnPropertyChanged("ChildItems");
            return newShortcutContainer;
        }

        /// <summary>
        /// Children are matched for merging by their API id.
        /// </summary>
        protected override object GetMergeKey(IAPIItem item)
        {
            return item.APIID;
        }

        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public ICommand CmdAddShortcut
        {
            get
            {
                return RelayCmdFactory.CreateCommand<object>(targetItem => AddChildItem(CreateShortcut(targetItem)), targetItem => true, this);
            }
        }

        public ICommand CmdAddShortcutFromSelection
        {
            get
            {
                // The command is enabled only when exactly one item is selected, and the first
                // non-null item becomes the shortcut target.
                return RelayCmdFactory.CreateCommand<IList<object>>(list =>
                {
                    var item = list.FirstOrDefault(i => i != null);
                    if (item != null)
                        AddChildItem(CreateShortcut(item as ISystemItem));
                }, list => list != null && list.Count == 1, this);
            }
        }

        public ICommand CmdAddShortcutGroup
        {
            get
            {
                return RelayCmdFactory.CreateCommand(() => CreateShortcutGroup(), () => true, this);
            }
        }

        public ICommand CmdDeleteShortcutGroup
        {
            get
            {
                // Enabled only while more than one group is loaded, so the last group cannot be
                // deleted with this command.
                return RelayCmdFactory.CreateConfirmationCommand<SystemItem>(DeleteChildItem, item=>_childitems.Count > 1, "Confirm shortcut group delete",
                    item => $"Do you want to delete shortcut group '{item.DisplayName}'?");
            }
        }

        public ICommand CmdDeleteShortcut
        {
            get
            {
                // Run on the root: it finds the child group whose loaded children contain the item
                // and deletes it there. First throws if no loaded group holds the item.
                return RelayCmdFactory.CreateConfirmationCommand<SystemItem>(i => _childitems.Cast<ContainerShortcuts>().First(s => s._childitems != null && s._childitems.Contains(i)).DeleteChildItem(i), item => true, "Confirm shortcut delete",
                    item => $"Do you want to delete the shortcut '{item.DisplayName}'?");
            }
        }

        /// <summary>
        /// Set once in the constructor, unlike the other commands, which are rebuilt on each read.
        /// </summary>
        public ICommand CmdRename { get; }

        private bool _isExpanded;
        private readonly IGlobalProvidersIcons _globalProvidersIcons;
        private readonly ICategoriesIcons _categoriesIcons;
        private readonly IConfigProvidersIcons _configProvidersIcons;
        private readonly IRegistryProviders _registryProviders;
        /// <summary>
        /// Builds child group containers from a name and an API group, with null for a group that
        /// is not yet on the server.
        /// </summary>
        private readonly ContainerShortcutsFactory _containerShortcutsFactory;
    }
}
