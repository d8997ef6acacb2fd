/*
 * Wraps one variable from the API session as an editable item that tracks its type, scope,
 * parameter type, array and encryption flags, a current value and a pending new value. Assigning
 * APIItem is the central step: it reads the variable's type and fills CurrentValue and NewValue
 * differently for global, task and task-instance variables. LoadData fetches the variable again by
 * entry id and repeats that step. IsValid checks the name and asks about an unapplied new value,
 * and Save writes type, value and name back before taking a new state snapshot. The item also
 * answers object selector queries as a draggable leaf node.
 */
using IWTYPESLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Helpers;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BPAClientServices.Model
{
    public class SystemVariableItem : SystemFormulaItem, IObjectSelectorProvider_Client, IObjectSelectorExtendedProvider
    {
        /// <summary>
        /// Scope codes returned by Scope; their numeric values 0, 1 and 2 follow declaration order.
        /// </summary>
        protected enum VARIABLESCOPE
        {
            SCOPE_GLOBAL,
            SCOPE_TASK,
            SCOPE_TASKINSTANCE
        }

        #region Variables

        /// <summary>
        /// Backing field for VarType; it is compared against 5 (Password) and 256 (Datafile) from
        /// the Types table throughout the class.
        /// </summary>
        private int _vartype;

        /// <summary>
        /// Entry id captured in the APIItem setter when the variable also implements IEntry;
        /// exposed through APIID.
        /// </summary>
        private EntryID _eidentry;

        /// <summary>
        /// Name the item had when loaded or last saved; IsNameUnique accepts this name without a
        /// session lookup.
        /// </summary>
        protected string _originalName;

        /// <summary>
        /// Lazy, so a value built from the API variable is read only when it is first displayed or
        /// compared.
        /// </summary>
        private Lazy<object> _currentValue;
        /// <summary>
        /// Set whenever NewValue is assigned and cleared after the APIItem setter fills the values;
        /// ShouldSetVariable ignores any difference while it is false.
        /// </summary>
        private bool _isNewValueDirty;
        private Lazy<object> _newValue;

        #endregion

        #region Constructors

        public SystemVariableItem(IBpaSession session, bool bNewItem, string name, object apiItem) : base(session, name, apiItem, bNewItem)
        {
            // Display names for the variable types; 5 and 256 are the Password and Datafile codes
            // tested elsewhere in the class.
            Types = new Lazy<IDictionary<int, string>>(() => new Dictionary<int, string>
            {
                { 0, "Variant" },
                { 5, "Password" },
                { 256, "Datafile" }
            });

            ParamTypes = new Lazy<IDictionary<int, string>>(() =>
                new Dictionary<int, string>
                {
                    { 3, "In, Out" },
                    { 1, "In" },
                    { 2, "Out" }
                }
            );

            // Only the global scope is listed; the setter is protected so derived items can supply
            // more scopes.
            Scopes = new Lazy<IDictionary<int, string>>(() =>
                new Dictionary<int, string>
                {
                    { (int)VARIABLESCOPE.SCOPE_GLOBAL, "Global" }
                }
            );

            // Reads IsArray from the API item, so the base constructor must already hold a
            // variable object.
            IsSetEnabled = !IsArray;
            _originalName = name;
            NewItem = bNewItem;
        }

        #endregion


        #region Get/Set

        public override int IconIndex => 14;

        public bool IsEncrypted
        {
            get => ((IVariable)ApiItem).IsEncrypted;
            set
            {
                if (ApiItem != null)
                    ((IVariable)ApiItem).IsEncrypted = value;
            }
        }

        public virtual object CurrentValueDisplayed => CurrentValue;

        public virtual object CurrentValue
        {
            get => _currentValue?.Value;
            set
            {
                // Wraps the supplied value so the getter returns it unchanged; the getter returns
                // null if nothing was ever assigned.
                _currentValue = new Lazy<object>(() => value);
                OnPropertyChanged(nameof(CurrentValue));
            }
        }

        public virtual string CurrentObfuscatedValue
        {
            // Returns the same fixed mask whatever the value is, and assignments are ignored.
            get => "********";
            set { }
        }

        public object NewValue
        {
            get => _newValue?.Value;
            set
            {
                _newValue = new Lazy<object>(() => value);
                // Marks the pending value as user-set so that ShouldSetVariable takes it into
                // account.
                _isNewValueDirty = true;
                OnPropertyChanged(nameof(NewValue));
            }
        }

        public override bool IsScriptSelected => false;

        public bool IsDetailsSelected => NewItem == false;

        public virtual bool IsParameter { get; set; }

        public string APIVariableName
        {
            get => ((INamedItem)(APIItem)).Name;
            set => ((IVariable)(APIItem)).Name = value;
        }

        public virtual bool IsGlobalVariable => !IsTaskVariable;

        public virtual bool IsTaskVariable => false;

        public override EntryID APIID => _eidentry;

        private bool IsGlobalScopeVariable(IVariable variable)
        {
            return variable is IGlobalVariable;
        }

        private bool IsTaskScopeVariable(IVariable variable)
        {
            // Task and task-instance variables share ITaskVariable and differ only in the
            // IsTaskInstance flag.
            return variable is ITaskVariable && ((ITaskVariable)variable).IsTaskInstance == false;
        }

        private bool IsTaskInstanceScopeVariable(IVariable variable)
        {
            return variable is ITaskVariable && ((ITaskVariable)variable).IsTaskInstance;
        }

        public override object APIItem
        {
            get
            {
                var d = ((IVariable)(base.APIItem)).Description;

                return base.APIItem;
            }
            set
            {
                // VarType is assigned first so that its setter's effects on IsSetEnabled and
                // IsEncrypted apply before the values below are filled.
                var newVariable = (IVariable)value;
                VarType = (int)newVariable.Type;
                var d = newVariable.Description;
                base.APIItem = value;

                // Global, non-array, non-datafile variables start with both CurrentValue and
                // NewValue read from the variable. Password variables instead get an empty
                // NewValue and no current value.
                if (IsGlobalScopeVariable(newVariable) && newVariable.IsArray == false && VarType != 256)
                {
                    if (VarType != 5)
                    {
                        _currentValue = new Lazy<object>(() => newVariable.Value);
                        OnPropertyChanged(nameof(CurrentValue));

                        _newValue = new Lazy<object>(() => newVariable.Value);
                        OnPropertyChanged(nameof(NewValue));
                    }
                    else
                    {
                        NewValue = string.Empty;
                    }

                    // Clears the dirty flag that the NewValue setter just raised, so a freshly
                    // loaded item never asks about an unapplied value.
                    _isNewValueDirty = false;
                }

                // Task-scope variables show their stored value as current but always start with an
                // empty NewValue.
                if (IsTaskScopeVariable(newVariable) && newVariable.IsArray == false && VarType != 256)
                {
                    if (VarType != 5)
                    {
                        _currentValue = new Lazy<object>(() => newVariable.Value);
                        OnPropertyChanged(nameof(CurrentValue));

                        NewValue = string.Empty;
                    }
                    else
                    {
                        NewValue = string.Empty;
                    }

                    _isNewValueDirty = false;
                }

                if (IsTaskInstanceScopeVariable(newVariable))
                {
                    if (VarType != 256 &&
                        ((ITaskVariable)((ITaskVariable)newVariable)).IsArray == false &&
                        VarType != 5)
                    {
                        _currentValue = new Lazy<object>(() => ((ITaskVariable)((ITaskVariable)newVariable)).Value);
                        OnPropertyChanged(nameof(CurrentValue));
                    }

                    // For a non-array, non-datafile task instance this replaces the value read
                    // above with DefaultValue. For example, a type 0 instance variable ends up
                    // showing its default, and so does a type 5 one, which skipped the branch
                    // above.
                    if (IsArray == false && IsDataFile == false)
                    {
                        _currentValue = new Lazy<object>(() => ((ITaskVariable)newVariable).DefaultValue);
                    }
                }

                Description = d;

                // Only variables that are also entries get an id; for any other variable the
                // previous id is kept.
                if (newVariable is IEntry)
                    _eidentry = new EntryID(((IEntry)(newVariable))?.EntryId);
            }
        }

        private bool IsDataFile => VarType == 256;

        public override string Body { get; set; }

        public Lazy<IDictionary<int, string>> Types { get; private set; }

        public Lazy<IDictionary<int, string>> Scopes { get; protected set; }

        public Lazy<IDictionary<int, string>> ParamTypes { get; private set; }

        public override DrawingImage Icon => (DrawingImage)Application.Current.Resources["variables_white_for_top_title_barDrawingImage"];

        /// <summary>
        /// The text comes from VariableHelper, using the raw type code plus the encryption and
        /// array flags.
        /// </summary>
        public string VarTypeDescription => VariableHelper.GetTypeDescription(_vartype, IsEncrypted, IsArray);

        public int VarType
        {
            get => _vartype;
            set
            {
                // Assigning the code the item already has does nothing and raises no
                // notifications.
                if (_vartype != value)
                {
                    _vartype = value;

                    if (_vartype == 256)
                    {
                        // Datafile variables hold no settable value, so the pending value is
                        // cleared, which also marks it dirty, and Set is disabled.
                        NewValue = null;
                        IsSetEnabled = false;
                    }

                    // Type 5 turns encryption on but leaves IsSetEnabled as it was; every other
                    // type except 256 re-enables setting.
                    if (_vartype == 5)
                    {
                        IsEncrypted = true;
                    }
                    else if (_vartype != 256)
                    {
                        IsSetEnabled = true;
                    }

                    OnPropertyChanged(nameof(VarType));
                    OnPropertyChanged(nameof(IsSetEnabled));
                    OnPropertyChanged(nameof(CurrentValue));
                    OnPropertyChanged(nameof(IsEncrypted));
                }
            }
        }

        public int Scope
        {
            // maps to any of the VARIABLESCOPE enumerations
            get
            {
                if (ApiItem is IGlobalVariable)
                {
                    return (int)VARIABLESCOPE.SCOPE_GLOBAL;
                }

                // Any item that is not global is cast to ITaskVariable, so the API item must be
                // one of these two kinds.
                if (((ITaskVariable)ApiItem).IsTaskInstance)
                {
                    return (int)VARIABLESCOPE.SCOPE_TASKINSTANCE;
                }

                return (int)VARIABLESCOPE.SCOPE_TASK;
            }
            // The change runs through a relay command. SCOPE_GLOBAL has no case and leaves the
            // variable untouched, but the finally block still raises a change so bindings re-read
            // the actual scope.
            set => RelayCmdFactory.CreateCommand(() =>
            {
                try
                {
                    switch ((VARIABLESCOPE)value)
                    {
                        case VARIABLESCOPE.SCOPE_TASK:
                            ((ITaskVariable)ApiItem).IsTaskInstance = false;
                            break;
                        case VARIABLESCOPE.SCOPE_TASKINSTANCE:
                            ((ITaskVariable)ApiItem).IsTaskInstance = true;
                            break;
                    }
                }
                finally
                {
                    OnPropertyChanged(nameof(Scope));
                }
            }, () => true, this).Execute(null);
        }

        /// <summary>
        /// Global variables report Guid.Empty.
        /// </summary>
        public Guid CustomVariableType => ApiItem is IGlobalVariable ? Guid.Empty : ((ITaskVariable)ApiItem).CustomVariableType;

        /// <summary>
        /// Global variables always read as VariableParameterType.Local. The setter writes only to
        /// task variables but notifies both ParamType and IsParameter in either case.
        /// </summary>
        public int ParamType
        {
            // maps to any of the VariableParameterType enumerations
            get => ApiItem is IGlobalVariable ? (int)VariableParameterType.Local : (int)((ITaskVariable)ApiItem).ParameterType;
            set
            {
                if (ApiItem is ITaskVariable)
                {
                    ((ITaskVariable)ApiItem).ParameterType = (VariableParameterType)value;
                }

                OnPropertyChanged(nameof(ParamType));
                OnPropertyChanged(nameof(IsParameter));
            }
        }

        public bool IsSetEnabled { get; set; }

        public bool IsArray
        {
            get => ((IVariable)(APIItem)).IsArray;
            set
            {
                // Making the variable an array clears both values and disables Set. Turning the
                // flag off enables Set again without restoring the values.
                if (value)
                {
                    IsSetEnabled = false;
                    CurrentValue = null;
                    NewValue = null;
                    OnPropertyChanged(nameof(CurrentValue));
                }
                else
                {
                    IsSetEnabled = true;
                }

                ((IVariable)(APIItem)).IsArray = value;

                OnPropertyChanged(nameof(IsSetEnabled));
                OnPropertyChanged(nameof(IsArray));
            }
        }

        #endregion

        #region Operations        

        public virtual void RecalculateState()
        {
            // Stores the current snapshot as the baseline for later comparisons.
            OriginalState = CalculateState();
        }

        /// <summary>
        /// Loading runs only for existing items. Every call ends by throwing NotSupportedException,
        /// which tells the configure commands to open the dialog template.
        /// </summary>
        public virtual void Configure()
        {
            if (!NewItem)
            {
                var cmd = RelayCmdFactory.CreateCommand(
                    () =>
                    {
                        LoadData();
                        HasChanged = false;
                    },
                    () => true, this);
                cmd.Execute(null);
            }

            throw new NotSupportedException();
        }

        protected override string GetDescription()
        {
            return ((IVariable)APIItem).Description;
        }

        protected override string CalculateState()
        {
            // Joins every editable field into one string; for example, type 0, not an array and
            // not encrypted contributes "0FalseFalse". A change to any listed field changes the
            // string that is compared against OriginalState.
            return base.CalculateState() + VarType + IsArray + IsEncrypted + IsParameter + ParamType + Scope + CurrentValue?.ToString() + NewValue;
        }

        /// <summary>
        /// BusyStage shows busyText while the action runs and is set back to empty afterwards.
        /// </summary>
        private void UsingBusyStage(string busyText, Action a)
        {
            BusyStage = busyText;
            a();
            BusyStage = string.Empty;
        }

        public override void Save()
        {
            UsingBusyStage("Saving " + DisplayName, () =>
            {
                IVariable v = (IVariable)ApiItem;

                // The type is written only for new items; existing variables keep their stored
                // type.
                if (NewItem)
                {
                    v.Type = (VariableType)VarType;
                }

                // Datafile variables are saved without a value.
                if (VarType == 256)
                {
                    CurrentValue = null;
                }

                // Exceptions from assigning the value are caught and ignored, so the rename and
                // the save below still run.
                try
                {
                    v.Value = CurrentValue;
                }
                catch (Exception)
                {
                }

                // SubroutineName holds the edited name. After saving, the display name, original
                // name and baseline state are refreshed from the saved variable, so the item reads
                // as unchanged.
                v.Name = SubroutineName;
                v.Save();
                DisplayName = APIVariableName;
                Description = v.Description;
                _originalName = DisplayName;
                OriginalState = CalculateState();
                OnPropertyChanged(nameof(Description));
                NewItem = false;
            });
        }

        /// <summary>
        /// Each read builds a new command that writes NewValue straight to the API variable and
        /// copies it into CurrentValue.
        /// </summary>
        public virtual ICommand CmdSetVariable => RelayCmdFactory.CreateCommand(() =>
        {
            var variable = (IVariable)ApiItem;
            variable.Value = NewValue;
            CurrentValue = NewValue;
            OnPropertyChanged(nameof(CurrentValue));
            OnPropertyChanged(nameof(CurrentValueDisplayed));
        }, () => true, this);

        /// <summary>
        /// Returns true only when the user assigned NewValue, the variable is neither an array nor
        /// a datafile, and the two values differ as strings. For example, "" against null gives
        /// false, and "1" against "2" gives true.
        /// </summary>
        protected bool ShouldSetVariable(object a, object b)
        {
            if (_isNewValueDirty == false)
            {
                return false;
            }

            if (IsArray ||
                VarType == 256)
            {
                return false;
            }

            var controlsValueString = (string)a;
            var variablesValueString = (string)b;

            if (string.IsNullOrEmpty(controlsValueString) &&
                string.IsNullOrEmpty(variablesValueString))
            {
                return false;
            }

            return controlsValueString != variablesValueString;
        }

        /// <summary>
        /// Asks whether to apply a pending value. Yes copies it into CurrentValue so that Save
        /// writes it, No clears it and continues, and Cancel returns false and stops validation.
        /// </summary>
        protected virtual bool HandleIsSet(IVariable variable)
        {
            var shouldContinue = true;

            if (ShouldSetVariable(CurrentValue, NewValue))
            {
                var result = BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title + " - Edit variable", "Would you like to set the variable value before closing?", MessageBoxButton.YesNoCancel, OwnerWindow);
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        CurrentValue = NewValue;
                        shouldContinue = true;
                        break;
                    case MessageBoxResult.No:
                        shouldContinue = true;
                        NewValue = string.Empty;
                        break;
                    case MessageBoxResult.Cancel:
                        shouldContinue = false;
                        break;
                }
            }

            return shouldContinue;
        }

        /// <summary>
        /// Checks the name's characters first, then its uniqueness, showing a warning and failing
        /// at the first problem. It then passes the variable to HandleIsSet.
        /// </summary>
        public override bool IsValid()
        {
            var variable = (IVariable)ApiItem;

            if (IsNameValid(SubroutineName) == false)
            {
                BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Variable", "The variable name contains one or more invalid characters. Please specify a different name.", MessageBoxButton.OK);
                return false;
            }

            if (IsNameUnique(SubroutineName) == false)
            {
                BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Variable", "A variable with this name already exists. A different name must be provided.", MessageBoxButton.OK);
                return false;
            }

            return HandleIsSet(variable);
        }

        /// <summary>
        /// Names are compared with ==, so the lookup is case-sensitive. The result starts as false,
        /// is passed to TryExecuteAPI, and the method returns its negation, so a name already
        /// present in Session.Variables is rejected.
        /// </summary>
        protected override bool IsNameUnique(string name)
        {
            if (_originalName == name)
            {
                return true;
            }

            var result = false;
            result = TryExecuteAPI(() => Session.Variables.FirstOrDefault(v => v.Name == name) != null, result);

            return !result;
        }

        #endregion

        #region IObjectSelectorProvider Members

        /// <summary>
        /// The item appears in the object selector as a variable node with no children.
        /// </summary>
        public void GetNodeType(out _OBJECTSELECTORDRAGSOURCETYPE pType)
        {
            pType = _OBJECTSELECTORDRAGSOURCETYPE.OSDST_VARIABLE;
        }

        public void GetNodeName(out string pbStrNodeName)
        {
            pbStrNodeName = DisplayName;
        }

        public void GetChildCount(out uint lpdwCount)
        {
            lpdwCount = (0);
        }

        public void GetChildProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider)
        {
            ppProvider = null;
        }

        public void GetFlags(out uint lpdwFlags)
        {
            // Combines the siftable and draggable flags with a bitwise OR.
            lpdwFlags = (((uint)(_OBJECTSELECTORNODEFLAG.OSNF_SIFTABLE)) |
                         ((uint)(_OBJECTSELECTORNODEFLAG.OSNF_DRAGGABLE)));
        }

        public void OnTextBoxLoaded(FrameworkElement fe)
        {
        }
        #endregion

        protected override string ObjectName => "variable";

        /// <summary>
        /// Finds the variable again by entry id and assigns it through APIItem, which refills the
        /// type and values. The baseline state is taken before CurrentValue is reloaded, and the
        /// value is read only when the API reports it can be read.
        /// </summary>
        protected override void LoadData()
        {
            BusyStage = "Loading " + ObjectName + " ...";
            APIItem = Session.Variables.FirstOrDefault(v => v.EntryId.Id == ((IEntry)ApiItem).EntryId.Id);
            var variable = (IVariable)ApiItem;
            VarType = (int)variable.Type;

            SubroutineName = ((INamedItem)(ApiItem)).Name;

            OriginalState = CalculateState();

            if (variable.CanGetValue)
            {
                CurrentValue = variable.Value;
            }
        }
    }
}
