/*
 * Editor view models for global and task-level formulas and functions. Each item copies the name,
 * description and body out of its API subroutine and edits those copies. On save it writes them
 * back, saves, and reads the name and description back. Change tracking compares a state string
 * from CalculateState with a snapshot taken at load and after save, and a new item always counts
 * as changed. Validation checks the name pattern, then uniqueness (session-wide or within the
 * task), then the body through the API. Function items add a parameter list that is part of their
 * state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using IWTYPESLib;
using ITask = FennoRen.Bpa.BpaApi.ITask;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Editor model of a global formula: name, description and script body, read from and saved to
    /// the API subroutine. Changes are detected by comparing the current state with the state at
    /// load or save time. Functions and variables derive from it.
    /// </summary>
    public class SystemFormulaItem : SystemApiItem, IConfigurableItemCommands, IClonableVM, IHasDisplayInfo, ISupportsValidation
    {
        /// <summary>
        /// A name must start with a letter and continue with letters, digits or underscores:
        /// "Total_1" passes, while "1Total" and "Net Sales" fail.
        /// </summary>
        private static readonly Regex ValidName = new Regex("^[A-Za-z][A-Za-z0-9_]*$");

        private readonly IBpaSession _session;
        private string _subroutineName;
        private string _description;
        private string _body;

        public SystemFormulaItem(IBpaSession session, string name, object apiItem, bool newItem) : base(name, apiItem)
        {
            _session = session;
            // Replaces the base class's choice, which treats a null API object as new, so the
            // caller decides whether the item counts as new.
            NewItem = newItem;
            _subroutineName = name;
            if (apiItem is ISubroutine subroutine)
            {
                _body = subroutine.Body;
                _description = subroutine.Description;
            }
            // The snapshot is taken after the fields are filled, so a freshly loaded item reports
            // unchanged unless it is new.
            OriginalState = CalculateState();
        }

        protected IBpaSession Session => _session;

        /// <summary>
        /// State at load or save time; the item has changed when the current state differs.
        /// </summary>
        protected string OriginalState { get; set; }

        public string SubroutineName
        {
            get => _subroutineName;
            set
            {
                if (_subroutineName == value)
                    return;
                _subroutineName = value;
                OnPropertyChanged(nameof(SubroutineName));
                // HasChanged is computed, so each edited field raises it, letting the Save command
                // and bindings re-check it.
                OnPropertyChanged(nameof(HasChanged));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (_description == value)
                    return;
                _description = value;
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(HasChanged));
            }
        }

        public virtual string Body
        {
            get => _body;
            set
            {
                if (_body == value)
                    return;
                _body = value;
                OnPropertyChanged(nameof(Body));
                OnPropertyChanged(nameof(HasChanged));
            }
        }

        public virtual int IconIndex => 12;

        public virtual bool IsScriptSelected => true;

        public int DisplayID { get; set; }

        public int ParentDisplayID { get; set; }

        /// <summary>
        /// Null when there is no running Application or the resource cannot be found; IsNullIcon
        /// reports that case.
        /// </summary>
        public virtual DrawingImage Icon => Application.Current?.TryFindResource("formulas_white_for_top_title_barDrawingImage") as DrawingImage;

        public bool IsNullIcon => Icon == null;

        public ISystemItem ClonedVM { get; set; }

        public override bool HasChanged
        {
            // A new item always counts as changed, so it can be saved without edits; otherwise the
            // current state is compared with the snapshot.
            get => NewItem || OriginalState != CalculateState();
            set
            {
                // Setting false takes a new snapshot, so the current values count as unchanged
                // (CmdClose does this). Setting true changes nothing but raises the notification.
                if (!value)
                    OriginalState = CalculateState();
                OnPropertyChanged(nameof(HasChanged));
            }
        }

        public override ResizeMode ResizeMode => ResizeMode.CanResize;

        public override SizeToContent SizeToContent => SizeToContent.Manual;

        /// <summary>
        /// The window that shows this item, or the main window.
        /// </summary>
        protected Window OwnerWindow =>
            Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext == this) ??
            Application.Current?.MainWindow;

        protected virtual string ObjectName => "formula";

        public virtual ICommand CmdSave => RelayCmdFactory.CreateCommand(() =>
        {
            // Invalid input shows a warning from IsValid and leaves the item unsaved; the command
            // is enabled only while HasChanged is true.
            if (IsValid())
                Save();
        }, () => HasChanged, this);

        public virtual ICommand CmdClose => RelayCmdFactory.CreateCommand(() => HasChanged = false, () => true, this);

        protected virtual string GetDescription()
        {
            return ((ISubroutine)ApiItem).Description;
        }

        protected virtual string CalculateState()
        {
            return SubroutineName + "\u0001" + Description + "\u0001" + Body;
        }

        public void Configure()
        {
            // A saved item is reread from the server and its snapshot reset before the
            // NotSupportedException is thrown; a new item goes straight to the throw.
            if (!NewItem)
            {
                LoadData();
                HasChanged = false;
            }
            // Formulas are edited in the dialog template.
            throw new NotSupportedException();
        }

        public virtual void Save()
        {
            var subroutine = (ISubroutine)ApiItem;
            // BusyStage shows that a save is in progress and is cleared at the end of the method.
            BusyStage = "Saving " + DisplayName;
            subroutine.Name = SubroutineName;
            subroutine.Description = Description;
            subroutine.Body = Body;
            subroutine.Save();
            // The name and description are read back after saving, so the view shows what the API
            // object holds; GetDescription lets subclasses choose where the description comes
            // from.
            DisplayName = subroutine.Name;
            Description = GetDescription();
            // NewItem is cleared before the snapshot, so HasChanged becomes false and the Save
            // command disables.
            NewItem = false;
            OriginalState = CalculateState();
            BusyStage = string.Empty;
            OnPropertyChanged(nameof(HasChanged));
        }

        public virtual bool IsValid()
        {
            if (!IsNameValid(SubroutineName))
            {
                BpaMessageBox.ShowWarning(Application.Current?.MainWindow?.Title + " - " + ObjectName,
                    $"The {ObjectName} name contains one or more invalid characters. Please specify a different name.", MessageBoxButton.OK);
                return false;
            }
            if (!IsNameUnique(SubroutineName))
            {
                BpaMessageBox.ShowWarning(Application.Current?.MainWindow?.Title + " - " + ObjectName,
                    $"A {ObjectName} with this name already exists. A different name must be provided.", MessageBoxButton.OK);
                return false;
            }
            var subroutine = ApiItem as ISubroutine;
            if (subroutine != null)
            {
                // The edited body is put on the API object only for the check, and the previous
                // body is put back afterwards, so validation leaves the stored body as it was.
                var previous = subroutine.Body;
                subroutine.Body = Body;
                var valid = subroutine.IsBodyValid(out var error);
                subroutine.Body = previous;
                if (!valid)
                {
                    BpaMessageBox.ShowWarning(Application.Current?.MainWindow?.Title + " - " + ObjectName, error, MessageBoxButton.OK);
                    return false;
                }
            }
            return true;
        }

        protected bool IsNameValid(string name)
        {
            return !string.IsNullOrEmpty(name) && ValidName.IsMatch(name);
        }

        protected virtual bool IsNameUnique(string name)
        {
            // An existing item that keeps its exact stored name is accepted without a lookup.
            if (!NewItem && ((ISubroutine)ApiItem).Name == name)
                return true;
            // Session formulas are compared ignoring case. If the lookup throws, TryExecuteAPI
            // returns false and the name counts as unique.
            return !TryExecuteAPI(() => Session.Formulas.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)), false);
        }

        /// <summary>
        /// Runs an API call and gives <paramref name="fallback"/> when it throws.
        /// </summary>
        protected T TryExecuteAPI<T>(Func<T> call, T fallback)
        {
            try
            {
                return call();
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        /// <summary>
        /// Reads the formula again from the server.
        /// </summary>
        protected virtual void LoadData()
        {
            BusyStage = "Loading " + ObjectName + " ...";
            var id = ((IEntry)ApiItem).EntryId.Id;
            // The formula is looked up again by entry id; if the session no longer lists it, the
            // current object is kept.
            APIItem = Session.Formulas.FirstOrDefault(f => f.EntryId.Id == id) ?? ApiItem;
            LoadFromApi();
        }

        protected void LoadFromApi()
        {
            var subroutine = (ISubroutine)ApiItem;
            SubroutineName = subroutine.Name;
            Body = subroutine.Body;
            Description = subroutine.Description;
            // The property setters above raise HasChanged notifications, but this snapshot makes
            // the item unchanged again. The BusyStage set by LoadData is cleared here.
            OriginalState = CalculateState();
            BusyStage = string.Empty;
        }

        #region Object selector node

        /// <summary>
        /// The object selector this item's node belongs to.
        /// </summary>
        protected IObjectSelector2_Client ObjectSelector { get; private set; }

        public void GetNodeIcon(out uint lpdwhIcon)
        {
            // Reports IconIndex, so subclasses that override it get their own icon in the
            // selector.
            lpdwhIcon = (uint)IconIndex;
        }

        public void SetObjSelPtr(IObjectSelector2_Client pObjSel)
        {
            ObjectSelector = pObjSel;
        }

        public void NotifyNodeEvent(OSNODEEVENT dwEventID, uint dwhWndTreeViewCtrl, _UISTATEMASK uiStateMask, uint dwParam1, uint dwParam2)
        {
        }

        /// <summary>
        /// Script items carry no extra drag data; the node name is what is dropped.
        /// </summary>
        public void GetObjectNodeDragData(out uint pdwObjectData)
        {
            pdwObjectData = 0;
        }

        public void RequestInPlaceEdit(out int pAllowInPlaceEdit)
        {
            pAllowInPlaceEdit = 0;
        }

        #endregion

        public virtual ISystemItem Clone()
        {
            // MemberwiseClone is shallow: the clone shares the API object and the session, and a
            // function clone also shares its Parameters collection and parameter objects.
            var clone = (SystemFormulaItem)MemberwiseClone();
            clone.ClonedVM = null;
            return clone;
        }

        public void Copy(IConfigurableItem item)
        {
            if (!(item is SystemFormulaItem source))
                return;
            // The API object is set through the field, so no APIItem change is raised.
            ApiItem = source.ApiItem;
            NewItem = source.NewItem;
            SubroutineName = source.SubroutineName;
            Description = source.Description;
            Body = source.Body;
            // OriginalState is copied after the fields, so this item's HasChanged matches the
            // source's.
            OriginalState = source.OriginalState;
            DisplayName = source.DisplayName;
        }
    }

    /// <summary>
    /// A formula that belongs to a task: names are unique within the task.
    /// </summary>
    public class SystemFormulaTaskItem : SystemFormulaItem
    {
        private readonly ITask _task;

        public SystemFormulaTaskItem(IBpaSession session, string name, object apiItem, bool newItem, ITask task)
            : base(session, name, apiItem, newItem)
        {
            _task = task;
        }

        protected override bool IsNameUnique(string name)
        {
            // Compares against the task's other formulas, ignoring case and skipping this item's
            // own API object by reference; no server lookup is made.
            return !_task.Formulas.Any(f => f != ApiItem && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        protected override void LoadData()
        {
            // A task item is reread from its current API object only, with no lookup in the
            // session.
            LoadFromApi();
        }
    }

    /// <summary>
    /// Parameter of a function as the function editor lists it.
    /// </summary>
    public class FunctionParameter : SystemItem
    {
        public FunctionParameter(IFunctionParameter parameter) : base(parameter.Name)
        {
            Parameter = parameter;
        }

        public IFunctionParameter Parameter { get; }

        public bool IsByValue
        {
            get => Parameter.IsByValue;
            set
            {
                // Writes straight to the API parameter, so the API object changes at once rather
                // than on Save.
                Parameter.IsByValue = value;
                OnPropertyChanged(nameof(IsByValue));
            }
        }
    }

    /// <summary>
    /// Editor model of a global function: a formula with parameters.
    /// </summary>
    public class SystemFunctionItem : SystemFormulaItem
    {
        private FunctionParameter _selectedParameter;

        public SystemFunctionItem(IBpaSession session, string name, object apiItem, bool newItem)
            : base(session, name, apiItem, newItem)
        {
            Parameters = new ObservableCollection<FunctionParameter>();
            ReadParameters();
        }

        public ObservableCollection<FunctionParameter> Parameters { get; }

        public FunctionParameter SelectedParameter
        {
            get => _selectedParameter;
            set
            {
                _selectedParameter = value;
                OnPropertyChanged(nameof(SelectedParameter));
            }
        }

        public override int IconIndex => 13;

        /// <summary>
        /// ObjectName feeds the warning titles and texts in IsValid and the loading text shown in
        /// BusyStage.
        /// </summary>
        protected override string ObjectName => "function";

        public override DrawingImage Icon => Application.Current?.TryFindResource("functions_white_for_top_title_barDrawingImage") as DrawingImage;

        protected override string CalculateState()
        {
            return base.CalculateState() + string.Concat(Parameters.Select(p => "\u0002" + p.DisplayName + p.IsByValue));
        }

        /// <summary>
        /// A global function is tried first, then a task function; any other API object, or none,
        /// gives null.
        /// </summary>
        private IFunctionParameterCollection ApiParameters =>
            (ApiItem as IGlobalFunction)?.Parameters ?? (ApiItem as ITaskFunction)?.Parameters;

        private void ReadParameters()
        {
            // The list is cleared first so that reloading does not duplicate entries; with no API
            // parameters it stays empty.
            Parameters.Clear();
            var parameters = ApiParameters;
            if (parameters == null)
                return;
            foreach (var p in parameters)
                Parameters.Add(new FunctionParameter(p));
        }

        protected override bool IsNameUnique(string name)
        {
            // The same rule as for formulas, but checked against the session's functions.
            if (!NewItem && ((ISubroutine)ApiItem).Name == name)
                return true;
            return !TryExecuteAPI(() => Session.Functions.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)), false);
        }

        protected override void LoadData()
        {
            BusyStage = "Loading " + ObjectName + " ...";
            var id = ((IEntry)ApiItem).EntryId.Id;
            APIItem = Session.Functions.FirstOrDefault(f => f.EntryId.Id == id) ?? ApiItem;
            // Parameters are read before LoadFromApi takes its snapshot, so the snapshot includes
            // them.
            ReadParameters();
            LoadFromApi();
        }

        public override ISystemItem Clone()
        {
            var clone = (SystemFunctionItem)base.Clone();
            return clone;
        }
    }

    /// <summary>
    /// A function that belongs to a task: names are unique within the task.
    /// </summary>
    public class SystemFunctionTaskItem : SystemFunctionItem
    {
        private readonly ITask _task;

        public SystemFunctionTaskItem(IBpaSession session, string name, object apiItem, bool newItem, ITask task)
            : base(session, name, apiItem, newItem)
        {
            _task = task;
        }

        protected override bool IsNameUnique(string name)
        {
            // As for task formulas, but matched against the task's functions, ignoring case and
            // skipping this item's own object.
            return !_task.Functions.Any(f => f != ApiItem && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        protected override void LoadData()
        {
            LoadFromApi();
        }
    }
}
