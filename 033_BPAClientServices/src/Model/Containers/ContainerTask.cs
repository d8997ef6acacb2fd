/*
 * Drives one task in the designer. It fetches the task editor on the task processor, wraps each
 * editor step in a decision or legacy tool step model, and derives the link list from the steps'
 * outgoing links. Step and link edits go both to the editor and to the observable collections the
 * view binds to, and they set a private change flag. HasChanged combines that flag with the steps'
 * own flags and those of the three script containers. Members that use the editor, such as
 * duplicating and saving, need LoadTaskAsync to have run first. Save commits every step, writes
 * the task on the processor and then resets the change state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using IWTYPESLib;
using Task = System.Threading.Tasks.Task;
using ITask = FennoRen.Bpa.BpaApi.ITask;

namespace BPAClientServices.Model.Containers
{
    /// <summary>
    /// A task opened in the process designer: its properties, the step view models built over the
    /// task editor's steps, the links between them, its variables, formulas and functions, and
    /// saving. Steps are built for decision steps, managed tools and legacy (COM) tools.
    /// </summary>
    public class ContainerTask : IContainerTask, ISystemItem, INotifyPropertyChanged, INotifyPropertyChanging
    {
        private readonly ITask _task;
        private readonly Func<string> _getFolderName;
        private readonly Action _onSaved;
        private readonly IBpaSession _session;
        private readonly ITaskProcessor _queue;
        private readonly LegacyToolStepConfigFactory _legacyFactory;
        private readonly ToolStepDecisionFactory _decisionFactory;
        private readonly ToolModuleFactory _toolModuleFactory;
        private readonly BPAToolModuleDescriptorDecision _decisionDescriptor;
        private readonly ObservableCollection<IToolStepConfig> _steps = new ObservableCollection<IToolStepConfig>();
        private readonly ObservableCollection<Link> _links = new ObservableCollection<Link>();
        /// <summary>
        /// Null until LoadTaskAsync has run.
        /// </summary>
        private ITaskEditor _editor;
        /// <summary>
        /// Version read at load or at the last save; RollbackVersionChange restores it.
        /// </summary>
        private Version _loadedVersion;
        private bool _isBusy;
        private string _busyStage;
        private string _validationText;
        private bool _stepViewDockEnabled;
        /// <summary>
        /// Records edits made through this class; HasChanged also asks the steps and the
        /// containers.
        /// </summary>
        private bool _changed;
        private IObjectSelector2_Client _browser;

        public ContainerTask(bool isNew, ITask task, Func<string> getFolderName, Action onSaved,
            IBpaSession session, ITaskProcessor queue, LegacyToolStepConfigFactory legacyFactory,
            ToolStepDecisionFactory decisionFactory, ToolModuleFactory toolModuleFactory,
            BPAToolModuleDescriptorDecision decisionDescriptor)
        {
            // Only task is checked for null; the other dependencies are stored as given.
            _task = task ?? throw new ArgumentNullException(nameof(task));
            _getFolderName = getFolderName;
            _onSaved = onSaved;
            _session = session;
            _queue = queue;
            _legacyFactory = legacyFactory;
            _decisionFactory = decisionFactory;
            _toolModuleFactory = toolModuleFactory;
            _decisionDescriptor = decisionDescriptor;
            NewTask = isNew;
            // The three script containers wrap the same task object.
            Variables = new ContainerTaskVariables(task, session, queue);
            Formulas = new ContainerTaskFormulas(task, session, queue);
            Functions = new ContainerTaskFunctions(task, session, queue);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        #region Properties

        public ITask ApiTask => _task;

        public uint Id => _task.EntryId.Id;

        public string DisplayName
        {
            get => _task.Name;
            set => Name = value;
        }

        public string Name
        {
            get => _task.Name;
            set
            {
                // An equal name is ignored, so no change is recorded. Otherwise listeners hear
                // PropertyChanging first, and DisplayName is raised too because it reads the same
                // value.
                if (_task.Name == value)
                    return;
                OnPropertyChanging();
                _task.Name = value;
                _changed = true;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public string Description
        {
            get => _task.Description;
            set
            {
                if (_task.Description == value)
                    return;
                _task.Description = value;
                _changed = true;
                OnPropertyChanged();
            }
        }

        public string Version
        {
            get => _task.Version?.ToString();
            set
            {
                // Empty text clears the version. Other text must parse as two to four numeric
                // parts, such as "2.3", or the Version constructor throws. There is no equality
                // check, so every set marks the task changed.
                _task.Version = string.IsNullOrEmpty(value) ? null : new Version(value);
                _changed = true;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedAt => _task.CreatedAt;

        /// <summary>
        /// Falls back to the cached name when there is no owner or no native user.
        /// </summary>
        public string OwnerUserName => _task.OwnerUser?.NativeUser?.DisplayName ?? _task.OwnerCachedUserName;

        public SystemUser OwnerUser
        {
            set
            {
                // A null value clears the owner.
                _task.OwnerUser = value?.User;
                _changed = true;
                OnPropertyChanged(nameof(OwnerUserName));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public string BusyStage
        {
            get => _busyStage;
            set
            {
                _busyStage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Always enabled and modal; it configures the item passed as its parameter.
        /// </summary>
        public ICommand CmdConfigure => RelayCmdFactory.CreateConfigurationCommand<ISystemItem>(item => item, item => true, true);

        public Action<object> SetViewContentDelegate { get; set; }
        public Action<object> SetViewContentDirectlyDelegate { get; set; }
        public Action ClearViewContentDelegate { get; set; }
        public Func<object> GetActiveContentDelegate { get; set; }
        public Func<IEnumerable<ISystemItem>> GetGlobalVariables { get; set; }
        public Func<bool> GetIsScriptVisible { get; set; }
        public Func<Guid, bool> CheckActionPermission { get; set; }
        public Func<int> GetDisplayId { get; set; }
        public Action<IToolStepConfig> OnStepRemoved { get; set; }
        public Action<IToolStepConfig> OnStepAdded { get; set; }
        public Action OnLoaded { get; set; }

        public bool StepViewEnabledManually { get; set; }

        public int Zoom { get; set; } = 100;

        public bool StepViewDockEnabled
        {
            get => _stepViewDockEnabled;
            set
            {
                _stepViewDockEnabled = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<IToolStepConfig> TaskSteps => _steps;

        public IEnumerable<Link> StepLinks => _links;

        public ISystemContainerItem Variables { get; }

        public ISystemContainerItem Formulas { get; }

        public ISystemContainerItem Functions { get; }

        public bool IsAutoChoosingStart
        {
            // Reads false and ignores sets until the editor is loaded.
            get => _editor?.IsAutoChoosingStart ?? false;
            set
            {
                if (_editor == null)
                    return;
                _editor.IsAutoChoosingStart = value;
                _changed = true;
                OnPropertyChanged();
            }
        }

        public IDockedObjectSelector DockedBrowser { get; set; }

        /// <summary>
        /// The object selector the steps' tools add their nodes to; setting it creates the
        /// configuration callback the legacy tools call back into.
        /// </summary>
        public IObjectSelector2_Client Browser
        {
            get => _browser;
            set
            {
                _browser = value;
                // A new callback is built for each non-null selector, replacing the previous one;
                // null leaves no callback.
                ConfigCallback = value == null ? null : new APConfigCallback(this, value);
                OnPropertyChanged();
            }
        }

        internal APConfigCallback ConfigCallback { get; private set; }

        public bool ActiveApConfigPresent => ConfigCallback?.APConfig != null;

        public IToolStepConfig ActiveApConfig => ConfigCallback?.APConfig;

        public bool LocationOfNodeChanged { get; set; }

        public bool TaskEditMode { get; set; }

        public bool NewTask { get; set; }

        public string ValidationText
        {
            get => _validationText;
            set
            {
                _validationText = value;
                OnPropertyChanged();
            }
        }

        public Func<string> GetFolderName => _getFolderName;

        /// <summary>
        /// The parameters all steps of the task offer, for the step being configured.
        /// </summary>
        public IEnumerable<ParameterInfo> TaskParameters => _steps.SelectMany(s => s.Parameters ?? Enumerable.Empty<ParameterInfo>());

        #endregion

        #region Loading

        /// <summary>
        /// Opens the task editor and builds the step and link view models.
        /// </summary>
        public async Task LoadTaskAsync()
        {
            // Busy state is reset in finally, so a failed load still clears it while the exception
            // reaches the caller.
            IsBusy = true;
            BusyStage = "Loading task...";
            try
            {
                await _queue.Execute(() =>
                {
                    // Only the editor fetch and the version read run on the task processor; the
                    // step models are built after the await.
                    _editor = _task.GetTaskEditor();
                    _loadedVersion = _task.Version;
                });
                // Steps are read from a snapshot, and links are rebuilt only once all step models
                // exist.
                foreach (var step in _editor.Steps.ToList())
                    AddStep(CreateStepModel(step));
                RebuildLinks();
                // A freshly loaded task counts as unchanged.
                _changed = false;
                OnLoaded?.Invoke();
            }
            finally
            {
                IsBusy = false;
                BusyStage = string.Empty;
            }
        }

        public void CompleteLoadTaskAsync()
        {
            // Runs synchronously despite its name, refreshing every step's nodes.
            foreach (var step in _steps)
                step.RefreshNodes();
        }

        private IToolStepConfig CreateStepModel(IStepEditor step)
        {
            // Decision steps use the decision factory. Every other step is treated as a legacy
            // tool, whose module is built from the class ids of its tool type.
            if (step is IDecisionStepEditor)
                return _decisionFactory(step.Name, this, step, _editor);
            var type = step.ToolType;
            var module = _toolModuleFactory(type.DisplayName, type.GlobalClsId, type.ConfigClsId, Guid.Empty, type.RuntimeClsId);
            // The first callback reloads the steps that share the module's global configuration;
            // the second only marks the task changed.
            return _legacyFactory.Create(step.Name, this, step, _editor, module, module, () => OnGlobalConfigChanged(module), () => _changed = true);
        }

        private void OnGlobalConfigChanged(ToolModule module)
        {
            // Only steps implementing IToolStepGlobalConfig are offered, matched by the module's
            // config guid.
            ToolsConnections.ReloadRelated(_steps.OfType<IToolStepGlobalConfig>(), module.ConfigGuid);
        }

        private void AddStep(IToolStepConfig step)
        {
            // Null and already-present steps are ignored, so OnStepAdded fires at most once per
            // step.
            if (step == null || _steps.Contains(step))
                return;
            _steps.Add(step);
            OnStepAdded?.Invoke(step);
        }

        private void RebuildLinks()
        {
            // Links are recreated from scratch each time, so Link objects taken from StepLinks
            // before a rebuild are no longer in the collection. Steps without outgoing links, or
            // with links lacking a target, add nothing.
            _links.Clear();
            foreach (var step in _steps)
            {
                foreach (var link in step.LinksOut ?? Enumerable.Empty<LinkOut>())
                {
                    if (link.Target != null)
                        _links.Add(new Link(step, link.Target));
                }
            }
        }

        #endregion

        #region Steps

        public string GenerateStepName(string providerName)
        {
            // Names compare case-insensitively. With steps "Decision 1" and "decision 2",
            // providerName "Decision" gives "Decision 3". The loop ends because the set of names
            // is finite.
            var names = new HashSet<string>(_steps.Select(s => s.DisplayName), StringComparer.OrdinalIgnoreCase);
            for (var n = 1; ; n++)
            {
                var name = providerName + " " + n;
                if (!names.Contains(name))
                    return name;
            }
        }

        public LegacyToolStepConfig CreateLegacyToolStepConfig(ToolModule toolModule, string name, Action<LegacyToolStepConfig> cb)
        {
            // A null step editor is passed because the step is new; cb runs only after the step is
            // on the designer.
            var step = _legacyFactory.Create(name, this, null, _editor, toolModule, toolModule, () => OnGlobalConfigChanged(toolModule), () => _changed = true);
            AddStep(step);
            _changed = true;
            cb?.Invoke(step);
            return step;
        }

        public ToolStepDecision CreateToolStepDecision(string name, Action<ToolStepDecision> cb)
        {
            // Same order as for legacy tools: build with no step editor, add, mark changed, then
            // call cb.
            var step = _decisionFactory(name, this, null, _editor);
            AddStep(step);
            _changed = true;
            cb?.Invoke(step);
            return step;
        }

        public void Duplicate(IReadOnlyList<ToolStepConfig> steps)
        {
            foreach (var step in steps)
            {
                // The editor makes each copy, which is then wrapped like a loaded step; links are
                // not rebuilt here.
                var copy = _editor.DuplicateStep(step.Editor);
                AddStep(CreateStepModel(copy));
            }
            _changed = true;
        }

        public void MarkStepAsStart(IStepEditor step)
        {
            step.MarkAsStart();
            // Every step is told, so the step that lost the start mark can update as well as the
            // new start.
            foreach (var s in _steps)
                s.OnStartChanged();
            _changed = true;
        }

        public IToolStepConfig GetHistoryStep(IWENTRYID eidEntry)
        {
            var id = (EntryID)eidEntry;
            // Returns null when no step has that id.
            return _steps.FirstOrDefault(s => s.APIID == id);
        }

        public void RemoveFromDesigner(IToolStepConfig step)
        {
            // Links touching the step are removed first; ToList copies them so the collection can
            // change during the loop.
            foreach (var link in _links.Where(l => l.Source == step || l.Target == step).ToList())
                _links.Remove(link);
            _steps.Remove(step);
            step.OnStepDeleted();
            OnStepRemoved?.Invoke(step);
            _changed = true;
        }

        public void AddLink(Link link)
        {
            // The editor link is made only when the source editor allows it.
            if (link.Source.Editor.CanLinkTo(link.Target.Editor))
                link.Source.Editor.LinkTo(link.Target.Editor);
            _links.Add(link);
            _changed = true;
        }

        public void RemoveLink(Link link)
        {
            // The editor link is removed before the designer's link.
            link.Source.Editor.UnlinkTo(link.Target.Editor);
            _links.Remove(link);
            _changed = true;
        }

        /// <summary>
        /// A step's configuration was saved: the links it holds may have changed.
        /// </summary>
        public void OnStepConfigSaved(IToolStepConfig step)
        {
            _changed = true;
            // Rebuilding replaces every Link object, and raising TaskSteps lets bindings reread
            // the steps.
            RebuildLinks();
            OnPropertyChanged(nameof(TaskSteps));
        }

        /// <summary>
        /// A new step whose configuration was cancelled is taken off the designer again.
        /// </summary>
        public void OnStepConfigCancelled(IToolStepConfig step)
        {
            // Only steps flagged DeleteOnCancel are removed.
            if (step.DeleteOnCancel)
                RemoveFromDesigner(step);
        }

        /// <summary>
        /// Runs an API call on the task processor and waits for it.
        /// </summary>
        public void CallApiAndWait(Action execute)
        {
            // Blocks the calling thread until the queued call finishes; an exception from the call
            // surfaces as an AggregateException from Wait.
            _queue.Execute(execute).Wait();
        }

        public void OnIsScriptVisibleChanged()
        {
            foreach (var step in _steps)
                step.RefreshNodes();
        }

        #endregion

        #region Save and close

        public bool HasChanged()
        {
            // True when this class recorded an edit, when any step that is an IConfigurableItem
            // reports a change, or when any of the three script containers does. Each container
            // must be a SystemItem, or the cast throws.
            return _changed || _steps.Any(s => (s as IConfigurableItem)?.HasChanged == true) ||
                   ((SystemItem)Variables).HasChanged || ((SystemItem)Formulas).HasChanged || ((SystemItem)Functions).HasChanged;
        }

        public void IncrementVersion()
        {
            // No version counts as 1.0, so it becomes 1.1. A version of 2.5.3 becomes 2.6 because
            // build and revision are dropped. The change flag is not set here.
            var v = _task.Version ?? new Version(1, 0);
            _task.Version = new Version(v.Major, v.Minor + 1);
            OnPropertyChanged(nameof(Version));
        }

        public void RollbackVersionChange()
        {
            // Restores the version from the last load or save.
            _task.Version = _loadedVersion;
            OnPropertyChanged(nameof(Version));
        }

        /// <summary>
        /// Writes the steps and the task. Script errors stop the save unless
        /// <paramref name="saveWithScriptErrors"/> is set; they are left in ValidationText.
        /// </summary>
        public async Task Save(bool saveWithScriptErrors)
        {
            IsBusy = true;
            BusyStage = "Saving task...";
            try
            {
                // Every step is committed before the queued editor update and task save run.
                foreach (var step in _steps.ToList())
                    step.Commit();
                await _queue.Execute(() =>
                {
                    // saveWithScriptErrors picks which editor update runs before the task is
                    // saved.
                    if (saveWithScriptErrors)
                        _editor.UpdateOwnerTaskNoFlowError();
                    else
                        _editor.UpdateOwnerTask();
                    _task.Save();
                });
                foreach (var step in _steps)
                    step.NotifyPostSave();
                // Change state is reset only after a successful save. If anything throws, the
                // flags, NewTask and the rollback version stay as they were.
                _changed = false;
                NewTask = false;
                // Later rollbacks return to the version just saved.
                _loadedVersion = _task.Version;
                ValidationText = string.Empty;
                _onSaved?.Invoke();
            }
            finally
            {
                IsBusy = false;
                BusyStage = string.Empty;
            }
        }

        /// <summary>
        /// Checks the task's script and keeps the errors in ValidationText.
        /// </summary>
        public void Validate()
        {
            // Also runs before loading; then only the stored script is checked.
            _editor?.UpdateOwnerTaskNoFlowError();
            ValidationText = _task.ValidateScript(_task.TaskScript, out var errors) ? string.Empty : errors;
        }

        public void Closed()
        {
            // Only steps implementing IDisposable are disposed; the step and link collections keep
            // their contents.
            foreach (var step in _steps.OfType<IDisposable>())
                step.Dispose();
            // With the callback gone, ActiveApConfigPresent reads false.
            ConfigCallback = null;
        }

        public ISystemItem Clone()
        {
            // Returns this same instance, so edits made through the result change this task.
            return this;
        }

        /// <summary>
        /// The task is edited in the designer window, which the caller opens.
        /// </summary>
        public bool Configure()
        {
            return true;
        }

        public TaskOptions OpenTaskOptions()
        {
            // A new options object over the task is created on each call.
            return new TaskOptions(_task);
        }

        #endregion

        /// <summary>
        /// CallerMemberName fills in the calling property's name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void OnPropertyChanging([CallerMemberName] string name = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(name));
        }
    }
}
