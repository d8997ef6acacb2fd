/*
 * Keeps a process diagram and its task in step. The constructor gives the task callbacks for
 * permission checks, display id and script visibility. It builds nodes and connectors from the
 * task's existing steps and links, and hooks step addition and removal so later changes update
 * StepsOnPlanner and Links. A connector drawn on the diagram goes to LinkDrawnConnector, which
 * adds the matching link to the task. The host window supplies UI actions as delegate properties.
 * Saving writes node positions back to the steps first, and OnClosing picks save, discard or stay
 * from the AskSaveChanges answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using BPAClientControl.BPAViewModel.Components;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using Syncfusion.UI.Xaml.Diagram;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Task = System.Threading.Tasks.Task;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>The designer's task, as the script editor's drop handler reads it.</summary>
    public interface IProcessDesignerModel
    {
        /// <summary>
        /// Only the task is exposed here, as its container interface.
        /// </summary>
        IContainerTask ThisTask { get; }
    }

    /// <summary>
    /// The process editor's model: the task being edited, its steps as diagram nodes and its links
    /// as connectors (kept in step with the task as steps are added and removed), zoom, the step
    /// edit panel state, saving and closing.
    /// </summary>
    public class ProcessDesignerModel : IProcessDesignerModel, INotifyPropertyChanged, ILayoutObjectData
    {
        /// <summary>
        /// Called on every read of Users, so the list is never cached here.
        /// </summary>
        private readonly Func<IEnumerable<SystemUser>> _getUsers;
        private readonly ITaskProcessor _queue;
        private bool _isStepEdit;
        private bool _isStepEditChecked;
        private bool _hasStepEditContent;
        /// <summary>
        /// Starts from the task's stored zoom, and the setter writes each change back to the task.
        /// </summary>
        private int _zoomLevel;
        private bool _isScriptVisible;

        public ProcessDesignerModel(Func<IEnumerable<SystemUser>> getUsers, ContainerTask task, ClientModel rootModel, ITaskProcessor queue)
        {
            _getUsers = getUsers;
            _queue = queue;
            ThisTask = task;
            RootModel = rootModel;
            _zoomLevel = task.Zoom;
            // These delegates let the task read state it does not own: the root's permission
            // check, the window's DisplayId and whether the script tab is visible.
            task.CheckActionPermission = rootModel.CheckActionPermission;
            task.GetDisplayId = () => DisplayId;
            task.GetIsScriptVisible = () => IsScriptVisible;
            // Only the steps present now become nodes here; steps added later arrive through
            // OnStepAdded.
            StepsOnPlanner = new ObservableCollection<INode>(task.TaskSteps.Select(CreateNode));
            // The link list gets the task and LinkDrawnConnector, which turns a connector drawn on
            // the diagram into a link of the task.
            Links = new ObservableLinkList(task.StepLinks.Select(CreateConnector).ToList(), task, LinkDrawnConnector);
            task.OnStepAdded = step => StepsOnPlanner.Add(CreateNode(step));
            // A removed step takes its node and every connector starting or ending at it off the
            // diagram. ToList snapshots each match set because the collections are changed inside
            // the loops.
            task.OnStepRemoved = step =>
            {
                foreach (var node in StepsOnPlanner.Where(n => n.Content == step).ToList())
                    StepsOnPlanner.Remove(node);
                foreach (var link in Links.Where(l => l.SourceNodeID == step || l.TargetNodeID == step).ToList())
                    Links.Remove(link);
            };
            // Closing is blocked while the task reports it is busy.
            CmdClose = new DesignerCommand(() => Close?.Invoke(), () => !ThisTask.IsBusy);
            CmdSelectionClear = new RelayCommand<object>(_ => ClearSelection());
            // ContainerOf returns null for anything that is not a function, formula or variable
            // item, and the ?. then makes CanExecute false.
            CmdEditItem = new RelayCommand<object>(item => ContainerOf(item).CmdConfigure.Execute(item),
                item => ContainerOf(item)?.CmdConfigure.CanExecute(item) == true);
            // Steps are removed through the task; other items are deleted from their own
            // container. CanExecute only admits steps and ISystemItem values with a known
            // container, so the cast and the container call only see those.
            CmdDeleteItemGeneric = new RelayCommand<object>(item =>
            {
                if (item is IToolStepConfig step)
                    ThisTask.RemoveFromDesigner(step);
                else
                    ContainerOf(item).DeleteChildItem((ISystemItem)item);
            }, item => item is IToolStepConfig || (item is ISystemItem && ContainerOf(item) != null));
            // The bool result is dropped; a failed save is reported through ShowSaveError inside
            // SaveAsync.
            CmdSave = new RelayCommand<object>(async _ => await SaveAsync(false));
            CmdTaskOptions = new RelayCommand<object>(_ => RootModel.Commands.OpenTaskOptions(this));
        }

        public ContainerTask ThisTask { get; }
        IContainerTask IProcessDesignerModel.ThisTask => ThisTask;

        public ClientModel RootModel { get; }

        public ISystemConfiguration SystemConfigClient => RootModel.SystemConfigClient;

        /// <summary>
        /// A null from the delegate is turned into an empty list.
        /// </summary>
        public IEnumerable<SystemUser> Users => _getUsers() ?? Enumerable.Empty<SystemUser>();

        /// <summary>The task's id: one editor window per task.</summary>
        public uint APIID => ThisTask.Id;

        public string LayoutID => "ProcessEditor";

        public string TitleDisplayName => ThisTask.DisplayName;

        public ObservableCollection<INode> StepsOnPlanner { get; }

        /// <summary>
        /// Connectors exposes this same list to the diagram as a plain IEnumerable.
        /// </summary>
        internal ObservableLinkList Links { get; }

        public System.Collections.IEnumerable Connectors => Links;

        public Window Window { get; set; }
        public int DisplayId { get; set; }

        public Action<Exception> ShowSaveError { get; set; }
        public Action Minimize { get; set; }
        public Action Maximize { get; set; }
        public Action Restore { get; set; }
        public Action Close { get; set; }
        public Func<MessageBoxResult> AskSaveChanges { get; set; }
        public Func<bool> AskExecuteAlign { get; set; }
        public Func<Rect> GetDockedBrowserRect { get; set; }
        public Action<TextAnnotationViewModel> AnnotationEditing { get; set; }

        /// <summary>Set when an annotation text was changed on the diagram.</summary>
        public bool AnnotationChanged { get; set; }

        public ICommand ZoomCommand { get; set; }
        public ICommand AlignTopCommand { get; set; }
        public ICommand AlignLeftCommand { get; set; }
        public DesignerCommand CmdClose { get; }
        public ICommand CmdSelectionClear { get; }
        public ICommand CmdEditItem { get; }
        public ICommand CmdDeleteItemGeneric { get; }
        public ICommand CmdSave { get; }
        public ICommand CmdTaskOptions { get; }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// 30 to 400 percent. The ZoomLevel setter does not clamp, so keeping values in this range
        /// is up to the bound control.
        /// </summary>
        public int ZoomMinimum => 30;
        public int ZoomMaximum => 400;

        /// <summary>Zoom in percent, kept on the task.</summary>
        public int ZoomLevel
        {
            get => _zoomLevel;
            set
            {
                // An unchanged value neither touches the task nor raises a notification.
                if (_zoomLevel == value)
                    return;
                _zoomLevel = value;
                ThisTask.Zoom = value;
                OnPropertyChanged();
            }
        }

        /// <summary>True while the script tab is shown; the task is told when it changes.</summary>
        public bool IsScriptVisible
        {
            get => _isScriptVisible;
            set
            {
                if (_isScriptVisible == value)
                    return;
                _isScriptVisible = value;
                // The task is told before the view, so task code that reads GetIsScriptVisible
                // already sees the new value.
                ThisTask.OnIsScriptVisibleChanged();
                OnPropertyChanged();
            }
        }

        public bool IsStepEdit
        {
            get => _isStepEdit;
            set { _isStepEdit = value; OnPropertyChanged(); }
        }

        public bool IsStepEditChecked
        {
            get => _isStepEditChecked;
            set { _isStepEditChecked = value; OnPropertyChanged(); }
        }

        public bool HasStepEditContent
        {
            get => _hasStepEditContent;
            set { _hasStepEditContent = value; OnPropertyChanged(); }
        }

        /// <summary>Hands the task's zoom to the diagram (through the zoom command when bound).</summary>
        public void SyncZoomToUI()
        {
            // Raises a change without changing the value, so bindings re-read the current zoom,
            // e.g. after a window is reopened.
            OnPropertyChanged(nameof(ZoomLevel));
        }

        /// <summary>Writes the nodes' positions back to their steps.</summary>
        public void UpdateNodesDesignLocations()
        {
            // Only ToolStepConfig nodes are written back, and offsets are truncated to whole
            // pixels, e.g. 120.7 becomes 120.
            foreach (var node in StepsOnPlanner)
            {
                if (node.Content is ToolStepConfig step)
                    step.DesignLocation = new System.Drawing.Point((int)node.OffsetX, (int)node.OffsetY);
            }
        }

        public void RaiseSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ClearSelection()
        {
            foreach (var node in StepsOnPlanner)
                node.IsSelected = false;
            RaiseSelectionChanged();
        }

        /// <summary>Saves the task; a failure is shown and leaves the editor open.</summary>
        public async System.Threading.Tasks.Task<bool> SaveAsync(bool saveWithScriptErrors)
        {
            // Positions go to the steps before saving so the saved task holds the current layout.
            UpdateNodesDesignLocations();
            try
            {
                await ThisTask.Save(saveWithScriptErrors);
                // The annotation flag is cleared only after a successful save, so a failed save
                // still counts as unsaved on closing.
                AnnotationChanged = false;
                return true;
            }
            catch (Exception ex)
            {
                ShowSaveError?.Invoke(ex);
                return false;
            }
        }

        /// <summary>
        /// Asks whether to save a changed task: Yes saves (closing only when it succeeded), No
        /// discards, Cancel keeps the editor open. True when the editor may close.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> OnClosing()
        {
            // With no task or annotation changes the editor closes without asking.
            if (!ThisTask.HasChanged() && !AnnotationChanged)
                return true;
            // With no AskSaveChanges set, the answer counts as No: changes are rolled back and the
            // editor closes.
            switch (AskSaveChanges?.Invoke() ?? MessageBoxResult.No)
            {
                case MessageBoxResult.Yes:
                    return await SaveAsync(false);
                case MessageBoxResult.No:
                    ThisTask.RollbackVersionChange();
                    return true;
                default:
                    // Cancel, or any other answer, keeps the editor open.
                    return false;
            }
        }

        public void Closed()
        {
            ThisTask.Closed();
        }

        /// <summary>The task's own container of a formula, function or variable shown in the browser.</summary>
        private ISystemContainerItem ContainerOf(object item)
        {
            // Only these three item kinds have a container; anything else gives null, which the
            // edit and delete commands check for.
            if (item is SystemFunctionItem)
                return ThisTask.Functions;
            if (item is SystemFormulaItem)
                return ThisTask.Formulas;
            if (item is SystemVariableItem)
                return ThisTask.Variables;
            return null;
        }

        private INode CreateNode(IToolStepConfig step)
        {
            // A step with no stored location is placed at (100, 100); every node is 100 by 100.
            var location = step.DesignLocation ?? new System.Drawing.Point(100, 100);
            var node = new StepNodeViewModel(step, new Rect(location.X, location.Y, 100, 100));
            // Selecting or unselecting a node on the diagram raises SelectionChanged just as
            // ClearSelection does.
            node.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(INode.IsSelected))
                    RaiseSelectionChanged();
            };
            return node;
        }

        /// <summary>The step a connector end refers to: the step itself or its node's id.</summary>
        private IToolStepConfig StepOf(object end)
        {
            if (end is IToolStepConfig step)
                return step;
            // Otherwise the end is taken as a node ID. The result is null when no node has that ID
            // or its content is not a step.
            return StepsOnPlanner.FirstOrDefault(n => Equals(n.ID, end))?.Content as IToolStepConfig;
        }

        /// <summary>
        /// A connector drawn on the diagram links its two steps in the task (once); its ends are
        /// set to the steps, as for the connectors read from the task.
        /// </summary>
        private void LinkDrawnConnector(IConnector connector)
        {
            var source = StepOf(connector.SourceNodeID);
            var target = StepOf(connector.TargetNodeID);
            // A connector whose ends cannot both be resolved is left as drawn and adds no link.
            if (source == null || target == null)
                return;
            connector.SourceNodeID = source;
            connector.TargetNodeID = target;
            // The link is added only once per source and target pair, e.g. drawing a second
            // connector between the same two steps adds no second link.
            if (!ThisTask.StepLinks.Any(l => l.FromToEquals(source, target)))
                ThisTask.AddLink(new Link(source, target));
        }

        private static IConnector CreateConnector(Link link)
        {
            // Connectors read from the task use the steps themselves as their ends, which StepOf's
            // first branch accepts.
            return new ConnectorViewModel { SourceNodeID = link.Source, TargetNodeID = link.Target };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>A command the editor's own buttons call without a parameter.</summary>
        public class DesignerCommand : ICommand
        {
            private readonly Action _execute;
            private readonly Func<bool> _canExecute;

            public DesignerCommand(Action execute, Func<bool> canExecute)
            {
                _execute = execute;
                _canExecute = canExecute;
            }

            /// <summary>
            /// A null predicate means the command is always enabled.
            /// </summary>
            public bool CanExecute() => _canExecute == null || _canExecute();
            public void Execute() => _execute();
            bool ICommand.CanExecute(object parameter) => CanExecute();
            void ICommand.Execute(object parameter) => Execute();

            public event EventHandler CanExecuteChanged
            {
                // CanExecuteChanged is forwarded to WPF's RequerySuggested, so buttons re-check,
                // for example, the task's busy state whenever WPF requeries commands.
                add => System.Windows.Input.CommandManager.RequerySuggested += value;
                remove => System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }
    }
}
