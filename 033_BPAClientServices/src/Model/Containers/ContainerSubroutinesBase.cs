/*
 * Wraps the server's formula, function and variable collections as tree containers of item view
 * models. Each concrete container lists its API collection sorted by name and wraps each element
 * in a formula, function or variable item. On create, the global containers ask the collection for
 * a new API object under a generated name. Editing and creating go through configuration commands,
 * and saved items come back through AddChildItem into the cached child list that the
 * object-selector members also read. Deleting runs the base class first and then drops the item
 * from that cached list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using IWTYPESLib;

namespace BPAClientServices.Model.Containers
{
    /// <summary>
    /// Container of script items (formulas, functions, variables) over an API collection. It
    /// opens the editor of a new or selected item and serves its items to the object selector.
    /// </summary>
    public abstract class ContainerScriptItems : APIContainerItem, IObjectSelectorProvider_Client, ICustomItemTextSupport, IIconIndexProvider
    {
        private bool _isExpanded;
        /// <summary>
        /// Set by SetObjSelPtr and only stored here.
        /// </summary>
        private IObjectSelector2_Client _objectSelector;

        protected ContainerScriptItems(IBpaSession session, string displayName, object apiItem, ITaskProcessor taskQueue)
            : base(session, displayName, apiItem, taskQueue)
        {
        }

        public abstract int IconIndex { get; }

        /// <summary>
        /// The change notification is raised on every set, even when the value is unchanged.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Builds the view model of a new item (its API object is created in the collection).
        /// </summary>
        public abstract ISystemItem CreateChildItem<T>();

        /// <summary>
        /// Opens the editor of a new item; the configure command adds it here once saved.
        /// </summary>
        public virtual ICommand CmdCreateItem =>
            RelayCmdFactory.CreateConfigurationCommand<object>(_ => CreateChildItem<SystemItem>(), _ => CanOpenAnother, ModalMode, this);

        /// <summary>
        /// Enabled only for a non-null item while another editor may open; the item passed in is
        /// itself the object that gets configured.
        /// </summary>
        public virtual ICommand CmdEditItem =>
            RelayCmdFactory.CreateConfigurationCommand<ISystemItem>(item => item, item => item != null && CanOpenAnother, ModalMode, this);

        /// <summary>
        /// Edits the first item of a selection.
        /// </summary>
        public virtual ICommand CmdEditItemFromSelection =>
            RelayCmdFactory.CreateConfigurationCommand<IList>(list => list.OfType<ISystemItem>().FirstOrDefault(),
                list => list != null && list.Count == 1 && CanOpenAnother, ModalMode, this);

        /// <summary>
        /// The incoming item must also be an ISystemItem, otherwise the cast throws
        /// InvalidCastException. The list is created on first use, and an item already present is
        /// not added twice. ChildItems is announced even in that case.
        /// </summary>
        public override ISystemItem AddChildItem(IAPIItem itemContainer)
        {
            var item = (ISystemItem)itemContainer;
            if (_childitems == null)
                _childitems = new ObservableCollection<ISystemItem>();
            if (!_childitems.Contains(item))
                _childitems.Add(item);
            OnPropertyChanged(nameof(ChildItems));
            return item;
        }

        /// <summary>
        /// The base class deletes first, and the cached list is updated afterwards; a list that was
        /// never built is left alone.
        /// </summary>
        public override void DeleteChildItem(ISystemItem item)
        {
            base.DeleteChildItem(item);
            _childitems?.Remove(item);
        }

        public override void DeleteChildItems(IList items)
        {
            // Copying into a list first keeps the loop valid even if items is the very collection
            // the removals change. It also makes the cast to ISystemItem fail up front for any
            // other element.
            var list = items.Cast<ISystemItem>().ToList();
            base.DeleteChildItems(list);
            foreach (var item in list)
                _childitems?.Remove(item);
        }

        /// <summary>
        /// Items are keyed by their API id, so two view models over the same API object share one
        /// key.
        /// </summary>
        protected override object GetMergeKey(IAPIItem item)
        {
            return item.APIID;
        }

        #region IObjectSelectorProvider

        public void GetNodeIcon(out uint lpdwhIcon)
        {
            lpdwhIcon = 0;
        }

        public void GetNodeName(out string pbStrNodeName)
        {
            pbStrNodeName = DisplayName;
        }

        public void GetChildCount(out uint lpdwCount)
        {
            // Reports zero while the child list has not been built.
            lpdwCount = (uint)(_childitems?.Count ?? 0);
        }

        public void GetChildProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider)
        {
            // An index past the end, or a child that isn't a selector provider, yields null
            // instead of throwing.
            ppProvider = _childitems != null && dwIndex < _childitems.Count
                ? _childitems[(int)dwIndex] as IObjectSelectorProvider_Client
                : null;
        }

        public void GetFlags(out uint lpdwFlags)
        {
            lpdwFlags = 0;
        }

        public void SetObjSelPtr(IObjectSelector2_Client pObjSel)
        {
            _objectSelector = pObjSel;
        }

        public void NotifyNodeEvent(OSNODEEVENT dwEventID, uint dwhWndTreeViewCtrl, _UISTATEMASK uiStateMask, uint dwParam1, uint dwParam2)
        {
        }

        /// <summary>
        /// Leaves the text unchanged; derived containers may override it.
        /// </summary>
        public virtual void GetCustomItemText(ref string pbStrText)
        {
        }

        #endregion
    }

    /// <summary>
    /// Formulas (of the server or of a task).
    /// </summary>
    public abstract class ContainerFormulas : ContainerScriptItems
    {
        protected ContainerFormulas(IBpaSession session, string displayName, object apiItem, ITaskProcessor taskQueue)
            : base(session, displayName, apiItem, taskQueue)
        {
        }

        public override int IconIndex => 12;

        /// <summary>
        /// Wraps one loaded subroutine; the derived container decides which item type is built.
        /// </summary>
        protected abstract SystemItem CreateVMObjONAPIItem(ISubroutine apiitem);

        public override IList<ISystemItem> GetChildItems()
        {
            var items = new ObservableCollection<ISystemItem>();
            // A non-enumerable API item gives an empty list. Elements that aren't ISubroutine are
            // skipped, and the rest are sorted by name with the default string comparer.
            if (ApiItem is IEnumerable coll)
            {
                foreach (var subroutine in coll.OfType<ISubroutine>().OrderBy(s => s.Name))
                    items.Add(CreateVMObjONAPIItem(subroutine));
            }
            return items;
        }
    }

    /// <summary>
    /// Functions (of the server or of a task).
    /// </summary>
    public abstract class ContainerFunctions : ContainerFormulas
    {
        protected ContainerFunctions(IBpaSession session, string displayName, object apiItem, ITaskProcessor taskQueue)
            : base(session, displayName, apiItem, taskQueue)
        {
        }

        public override int IconIndex => 13;
    }

    /// <summary>
    /// Variables (of the server or of a task).
    /// </summary>
    public abstract class ContainerVariables : ContainerScriptItems, IContainerVariables
    {
        protected ContainerVariables(IBpaSession session, string displayName, object apiItem, ITaskProcessor taskQueue)
            : base(session, displayName, apiItem, taskQueue)
        {
        }

        public override int IconIndex => 14;

        /// <summary>
        /// Wraps one loaded variable; the derived container decides which item type is built.
        /// </summary>
        protected abstract ISystemItem CreateVariableVMObj(IVariable item);

        /// <summary>
        /// First free name Variable1, Variable2, ... of the collection.
        /// </summary>
        protected string GenerateName()
        {
            // A non-enumerable API item gives no names, so the generator sees an empty set.
            var coll = (ApiItem as IEnumerable)?.OfType<IVariable>() ?? Enumerable.Empty<IVariable>();
            return NameService.GenerateScriptName("Variable", coll.Select(v => v.Name));
        }

        public override IList<ISystemItem> GetChildItems()
        {
            var items = new ObservableCollection<ISystemItem>();
            if (ApiItem is IEnumerable coll)
            {
                // Same rules as for formulas: a non-enumerable API item gives an empty list,
                // non-variables are skipped, and the rest are sorted by name.
                foreach (var variable in coll.OfType<IVariable>().OrderBy(v => v.Name))
                    items.Add(CreateVariableVMObj(variable));
            }
            return items;
        }
    }

    /// <summary>
    /// The server's global formulas.
    /// </summary>
    public class ContainerGlobalFormulas : ContainerFormulas
    {
        public ContainerGlobalFormulas(IGlobalFormulas apiGlobalFormulas, IBpaSession session, ITaskProcessor taskQueue)
            : base(session, "Formulas", apiGlobalFormulas, taskQueue)
        {
        }

        public override ISystemItem CreateChildItem<T>()
        {
            var coll = (IGlobalFormulas)ApiItem;
            var name = FomulaNameService.Generate(coll);
            // Building the view model also creates the API formula in the collection at once,
            // under the generated name. True is passed here, while loaded formulas in
            // CreateVMObjONAPIItem pass false.
            return new SystemFormulaItem(_session, name, coll.New(name), true);
        }

        protected override SystemItem CreateVMObjONAPIItem(ISubroutine apiitem)
        {
            return new SystemFormulaItem(_session, apiitem.Name, apiitem, false);
        }
    }

    /// <summary>
    /// The server's global functions.
    /// </summary>
    public class ContainerGlobalFunctions : ContainerFunctions
    {
        public ContainerGlobalFunctions(IGlobalFunctions apiGlobalFunctions, IBpaSession session, ITaskProcessor taskQueue)
            : base(session, "Functions", apiGlobalFunctions, taskQueue)
        {
        }

        public override ISystemItem CreateChildItem<T>()
        {
            var coll = (IGlobalFunctions)ApiItem;
            var name = FunctionNameService.Generate(coll);
            // As for formulas, the API function is created in the collection immediately, with
            // true here and false for loaded ones.
            return new SystemFunctionItem(_session, name, coll.New(name), true);
        }

        protected override SystemItem CreateVMObjONAPIItem(ISubroutine apiitem)
        {
            return new SystemFunctionItem(_session, apiitem.Name, apiitem, false);
        }
    }

    /// <summary>
    /// The server's global variables.
    /// </summary>
    public class ContainerGlobalVariables : ContainerVariables
    {
        public ContainerGlobalVariables(IGlobalVariables apiGlobalVariables, IBpaSession session, ITaskProcessor taskQueue)
            : base(session, "Variables", apiGlobalVariables, taskQueue)
        {
        }

        public override ISystemItem CreateChildItem<T>()
        {
            var coll = (IGlobalVariables)ApiItem;
            var name = GenerateName();
            // The variable item takes the flag before the name, unlike the formula and function
            // items; true here and false for loaded variables.
            return new SystemVariableItem(_session, true, name, coll.New(name));
        }

        protected override ISystemItem CreateVariableVMObj(IVariable item)
        {
            return new SystemVariableItem(_session, false, item.Name, item);
        }
    }
}
