/*
 * Extends the Syncfusion diagram control as the editor surface for a task's steps, working against
 * the ProcessDesignerModel taken from DataContext in OnApplyTemplate. That method builds the
 * context menu, restricts the selector, swaps in its own duplicate quick command, gives the model
 * zoom and align commands, drops the copy, cut, paste and duplicate gestures, and creates the
 * step-creation command. Context-menu openings and drops of a tool module record a position in
 * _contextMenuPos, which that command then uses as the new step's location. The step being edited
 * is kept in the ActiveContent attached property. Most members read fields set in OnApplyTemplate,
 * so they rely on it having run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BPAClientControl.BPAViewModel;
using BPAClientControl.Services.Converters;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Exceptions;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using static BPAClientServices.Model.BPAToolModule;
using BPAClientServices.Model.Containers;
using BPAClientServices.ViewModelBase.Commands;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Point = System.Drawing.Point;

namespace BPAClientControl.BPAView.Controls
{
    internal class BPADiagram : SfDiagram
    {
        /// <summary>
        /// Last context-menu or drop position in whole pixels; the step-creation command reads it
        /// as the new step's design location, so it must be set before that command runs.
        /// </summary>
        private Point? _contextMenuPos;
        /// <summary>
        /// Set after the New submenu's items get the step-creation command, so that wiring happens
        /// on the first opening only.
        /// </summary>
        private bool _contextMenuInitialized;
        private ICommand _cmdCreateStepFromContextMenu;
        /// <summary>
        /// Checkable menu item created in OnApplyTemplate; the IsAutoChoosingStartUI setter relies
        /// on it existing.
        /// </summary>
        private DiagramMenuItem _autoItem;

        /// <summary>
        /// UI-side flag, bound two-way in OnApplyTemplate to IsAutoChoosingStart so toggles from
        /// the menu reach the task.
        /// </summary>
        public static readonly DependencyProperty IsAutoChoosingStartUIProperty =
            DependencyProperty.Register("IsAutoChoosingStartUI", typeof(bool), typeof(BPADiagram));

        public bool IsAutoChoosingStartUI
        {
            get { return (bool)GetValue(IsAutoChoosingStartUIProperty); }
            // Acts only on a real change, updating the check mark and the dependency value
            // together; the two-way binding then carries the value to IsAutoChoosingStart.
            set
            {
                if (IsAutoChoosingStartUI != value)
                {
                    _autoItem.IsChecked = value;
                    SetValue(IsAutoChoosingStartUIProperty, value);
                }
            }
        }

        /// <summary>
        /// Reads false when the model or its task is absent, but the setter needs both present.
        /// </summary>
        public bool IsAutoChoosingStart
        {
            get { return _model?.ThisTask?.IsAutoChoosingStart == true; }
            set
            {
                var task = _model.ThisTask;
                if (task.IsAutoChoosingStart != value)
                {
                    task.IsAutoChoosingStart = value;
                    OnPropertyChanged(nameof(IsAutoChoosingStart));
                }
            }
        }

        public object GetActiveContent()
        {
            return GetValue(BPADiagramAttachedCommands.ActiveContentProperty);
        }

        public void ClearActiveContent()
        {
            SetValue(BPADiagramAttachedCommands.ActiveContentProperty, null);
        }

        /// <summary>
        /// Configurable subitems are stored as they are; any other content is treated as a
        /// BPAToolStepConfig, whose ViewModel is stored while the planner node with the same APIID
        /// is selected. Either way the model is flagged as having edit content.
        /// </summary>
        public void SetActiveContent(object content)
        {
            if (content is IConfigurableSubitem)
            {
                SetValue(BPADiagramAttachedCommands.ActiveContentProperty, content);
            }
            else
            {
                var viewModel = (content as BPAToolStepConfig).ViewModel;
                SetValue(BPADiagramAttachedCommands.ActiveContentProperty, viewModel);

                // SingleOrDefault throws if more than one node shares the APIID.
                var diagramNode = _model.StepsOnPlanner.SingleOrDefault(n =>
                    (n.Content as ToolStepConfig).APIID == (content as BPAToolStepConfig).APIID);

                if (diagramNode != null)
                    (diagramNode as IGroupable).IsSelected = true;
            }

            _model.HasStepEditContent = true;
        }

        /// <summary>
        /// Stores the content with no conversion, node selection or model flag, unlike
        /// SetActiveContent.
        /// </summary>
        public void SetActiveContentDirectly(object content)
        {
            SetValue(BPADiagramAttachedCommands.ActiveContentProperty, content);
        }

        private ProcessDesignerModel _model;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Captured once here; every other member reads this field.
            _model = (ProcessDesignerModel)DataContext;
            Tool = Tool.MultipleSelect;

            PageSettings.PageBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

            // The menu item's IsChecked carries the checked state and is kept in step by the
            // IsAutoChoosingStartUI setter.
            _autoItem = new DiagramMenuItem
            {
                Content = "_Automatically Choose Start Step",
                Command = new RelayCommand<object>(_ =>
                {
                    // Toggles through the UI property so the check mark, dependency value and task
                    // flag all follow.
                    IsAutoChoosingStartUI = !IsAutoChoosingStartUI;
                }, _ => true),
                IsCheckable = true,
                IsChecked = IsAutoChoosingStart
            };
            // OnContextMenuOpening relies on the New entry being first in this list.
            Menu = new DiagramMenu
            {
                MenuItems = new ObservableCollection<DiagramMenuItem>()
                {
                    new DiagramMenuItem{ Content = "_New", Items = CreateToolsMenu(_model).MenuItems},
                    _autoItem
                }
            };

            // Source is this control, linking the UI dependency property to the task-backed CLR
            // property.
            SetBinding(IsAutoChoosingStartUIProperty, new Binding(nameof(IsAutoChoosingStart))
                { Source = this, Mode = BindingMode.TwoWay });

            this.ScrollSettings.ScrollLimit = ScrollLimit.Diagram;

            SnapSettings.SnapToObject = SnapToObject.All;
            SnapSettings.SnapConstraints = SnapConstraints.ShowLines | SnapConstraints.ShowHorizontalGroupLines | SnapConstraints.ShowVerticalGroupLines | SnapConstraints.Snapline;

            var svm = (SelectorViewModel)SelectedItems;

            // Removes every selector constraint except Resizer and QuickCommands. Constraints that
            // were off stay off.
            svm.SelectorConstraints &= ~(SelectorConstraints.All &
                                         ~(SelectorConstraints.Resizer | SelectorConstraints.QuickCommands));

            // Fills _duplicateCommand, which Model_SelectionChanged later adds and removes.
            ReplaceDuplicateQuickCommand(svm);

            if (_model != null)
            {
                if (this.Info is IGraphInfo info)
                {
                    // Keeps Zoom in step with the viewport.
                    info.ViewPortChangedEvent += GraphInfo_ViewPortChangedEvent;

                    _model.ZoomCommand = info.Commands.Zoom;
                    _model.AlignTopCommand = info.Commands.AlignTop;
                    _model.AlignLeftCommand = info.Commands.AlignLeft;
                    // Returns true only when the user answers Yes.
                    _model.AskExecuteAlign = () =>
                        BpaMessageBox.ShowQuestion("Task Editor",
                            "It is recommended you save your task before aligning steps. Do you want to save your task now?",
                            MessageBoxButton.YesNo, _model.Window) == MessageBoxResult.Yes;

                    // These keyboard gestures no longer act on the diagram; duplicating stays
                    // possible through the replacement quick command. Single expects exactly one
                    // registered command per gesture.
                    var trash =
                        new[]{info.Commands.Copy, info.Commands.Cut, info.Commands.Paste, info.Commands.Duplicate};
                    foreach (var gesture in trash)
                    {
                        var gestureCommand = this.CommandManager.Commands.Single(c => c.Command == gesture);
                        if (gestureCommand != null)
                            this.CommandManager.Commands.Remove(gestureCommand);
                    }
                }

                // Creates a step from a tool module at _contextMenuPos on the UI dispatcher; used
                // by the New menu items and by drops of tool modules.
                _cmdCreateStepFromContextMenu = RelayCmdFactory.CreateCommand<IToolModuleBase>(tool =>
                {
                    Trace.TraceInformation("Executing CreateStepFromContextMenu command");
                    Application.Current.Dispatcher?.Invoke(() =>
                    {
                        IToolStepConfig step;
                        try
                        {
                            // A permission failure raises UIValidationException, which is not
                            // caught here; only OperationCanceledException is.
                            step = CreateNewStepOnDiagram(tool, _contextMenuPos.Value);
                        }
                        catch (OperationCanceledException)
                        {
                            // A cancelled creation leaves nothing to configure.
                            return;
                        }

                        // Only legacy step configs are configured right after creation.
                        if (step is LegacyToolStepConfig)
                        {
                            step.Configure();
                        }
                    });
                });
            }

            // Starts with nothing being edited.
            ClearActiveContent();

            if (_model != null)
            {
                _model.SelectionChanged += Model_SelectionChanged;
            }
        }

        /// <summary>
        /// Replacement duplicate quick command, kept so Model_SelectionChanged can add or remove
        /// it.
        /// </summary>
        private QuickCommandViewModel _duplicateCommand;
        /// <summary>
        /// Shows the duplicate quick command only for a single selected node: with two nodes
        /// selected it is removed, and with one it is added back if absent.
        /// </summary>
        private void Model_SelectionChanged(object sender, EventArgs e)
        {
            var svm = (SelectorViewModel)SelectedItems;

            var commands = (QuickCommandCollection)svm.Commands;

            if (((IList)svm.Nodes).Count != 1)
                commands.Remove(_duplicateCommand);
            else
            {
                if (!commands.Contains(_duplicateCommand))
                {
                    commands.Add((_duplicateCommand));
                }
            }
        }

        /// <summary>
        /// Copies the look of the quick command at index 2 into a new one that duplicates the
        /// selected steps through the task, then removes the old entry and appends the new one, so
        /// it ends up last.
        /// </summary>
        private void ReplaceDuplicateQuickCommand(SelectorViewModel svm)
        {
            QuickCommandCollection quickCommands = (QuickCommandCollection)svm.Commands;
            QuickCommandViewModel duplicateCommandSym = quickCommands[2];
            this._duplicateCommand = new QuickCommandViewModel()
            {
                Shape = duplicateCommandSym.Shape,
                ShapeStyle = duplicateCommandSym.ShapeStyle,
                Content = duplicateCommandSym.Content,
                OffsetX = duplicateCommandSym.OffsetX,
                OffsetY = duplicateCommandSym.OffsetY,
                Margin = duplicateCommandSym.Margin,
                Pivot = duplicateCommandSym.Pivot,
                ContentTemplate = duplicateCommandSym.ContentTemplate,
                Displacement = duplicateCommandSym.Displacement,
                HorizontalAlignment = duplicateCommandSym.HorizontalAlignment,
                VerticalAlignment = duplicateCommandSym.VerticalAlignment,
                Length = duplicateCommandSym.Length,
                VisibilityMode = duplicateCommandSym.VisibilityMode,
                Command = new RelayCommand<object>(args =>
                {
                    // Each selected node's content is cast to ToolStepConfig.
                    var nodes = ((IEnumerable)((SelectorViewModel)this.SelectedItems).Nodes).OfType<INode>();
                    var steps = nodes.Select(e => (ToolStepConfig)e.Content)
                        .ToList();
                    // Design locations are saved from the nodes first, so duplication starts from
                    // current positions.
                    _model.UpdateNodesDesignLocations();
                    _model.ThisTask.Duplicate(steps);
                }, _ => ((IList)((SelectorViewModel)this.SelectedItems).Nodes).Count == 1),
            };
            // Removal before the append keeps the collection's count unchanged.
            quickCommands.RemoveAt(2);
            quickCommands.Add(this._duplicateCommand);
        }

        /// <summary>
        /// Pass-through to the scroll settings; MaxZoom works the same way.
        /// </summary>
        public double MinZoom
        {
            get
            {
                return ScrollSettings.MinZoom;
            }
            set
            {
                ScrollSettings.MinZoom = value;
            }
        }
        public double MaxZoom
        {
            get
            {
                return ScrollSettings.MaxZoom;
            }
            set
            {
                ScrollSettings.MaxZoom = value;
            }
        }

        private double _zoom;
        /// <summary>
        /// Mirrors the viewport's current zoom, set from the viewport event; it notifies only on a
        /// real change.
        /// </summary>
        public double Zoom
        {
            get { return _zoom; }
            set
            {
                if (value == _zoom) return;
                _zoom = value;
                OnPropertyChanged(nameof(Zoom));
            }
        }

        private void GraphInfo_ViewPortChangedEvent(object sender, ChangeEventArgs<object, ScrollChanged> args)
        {
            Zoom = args.NewValue.CurrentZoom;
        }

        /// <summary>
        /// Builds the New submenu by running the ToolModuleDiagramGroup converter over the
        /// configured tool modules, with the current task as the parameter; without a model the
        /// menu is empty.
        /// </summary>
        private DiagramMenu CreateToolsMenu(ProcessDesignerModel model)
        {
            if (model == null)
                return new DiagramMenu();
            var toolsModules = model.SystemConfigClient.ToolsModules;
            IContainerTask currentTask = model.ThisTask;
            var categorizer = new ToolModuleDiagramGroup();
            DiagramMenu treeView = (DiagramMenu) categorizer.Convert(toolsModules, typeof (DiagramMenu), currentTask,
                CultureInfo.CurrentCulture);
            return treeView;
        }

        private IToolStepConfig CreateNewStepOnDiagram(IToolModuleBase module, Point loc)
        {
            // Refusal throws before any step is created.
            if (!module.CheckActionPermission(_model.RootModel.CheckActionPermission))
            {
                throw new UIValidationException(
                    $"You do not have the permissions required to create '{module.DisplayName}' step.");
            }

            // The design location is applied through the callback handed to CreateStep.
            var step = module.CreateStep(_model.ThisTask, step1 => step1.DesignLocation = loc);
            return step;
        }

        /// <summary>
        /// On the first opening, each item two levels below New gets the step-creation command.
        /// Every opening records the cursor truncated to integers, e.g. CursorLeft 120.7 gives 120.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);

            if (!_contextMenuInitialized)
            {
                var menu = Menu.MenuItems.First().Items;

                foreach (var subMenu in menu)
                {
                    foreach (var item in subMenu.Items)
                    {
                        item.Command = _cmdCreateStepFromContextMenu;
                    }
                }

                _contextMenuInitialized = true;
            }

            _contextMenuPos = new Point((int)e.CursorLeft, (int)e.CursorTop);
        }

        /// <summary>
        /// Casting truncates toward zero: (12.9, -3.7) becomes (12, -3).
        /// </summary>
        private static Point ToDrawingPoint(System.Windows.Point p)
        {
            return new Point((int)p.X, (int)p.Y);
        }

        /// <summary>
        /// An existing step (format "ToolStepConfig") is moved by updating its location and its
        /// node's offsets. A tool module (format "ToolModule") creates a new step at the drop point
        /// through the same command the context menu uses.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            Point location = ToDrawingPoint(((IGraphInfo)this.Info).GetCurrentPosition(e));

            var droppedItem = e.Data.GetData("ToolStepConfig");

            if (droppedItem is ToolStepConfig stepData)
            {
                stepData.DesignLocation = location;
                INode node = this._model.StepsOnPlanner.FirstOrDefault(sn => sn.Content == stepData);
                if (node != null)
                {
                    // Offsets are copied from the location just set, so the node and the step
                    // agree.
                    node.OffsetX = stepData.DesignLocation.Value.X;
                    node.OffsetY = stepData.DesignLocation.Value.Y;
                }
            }
            else if (e.Data.GetData("ToolModule") is ToolModuleBase moduleData)
            {
                // Reuses the position field so the command places the step at the drop point.
                _contextMenuPos = location;
                _cmdCreateStepFromContextMenu.Execute(moduleData);
            }

            base.OnDrop(e);
        }

        /// <summary>
        /// Double-clicking an element whose DataContext is a ToolStepConfig opens the step. A
        /// BPAToolStepConfig also becomes the active content and the event is marked handled; other
        /// steps only open.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (e.OriginalSource is FrameworkElement fe)
            {
                ToolStepConfig toolStepConfig = null;
                if (fe.DataContext is ToolStepConfig stepData)
                {
                    toolStepConfig = stepData;
                }

                if (toolStepConfig != null)
                {
                    var i3Tool = toolStepConfig as BPAToolStepConfig;
                    if (i3Tool != null)
                    {
                        i3Tool.CmdOpenStep.Execute(null);

                        // Same attached property SetActiveContent writes, set through the static
                        // accessor.
                        BPADiagramAttachedCommands.SetActiveContent(this, i3Tool.ViewModel);
                        _model.HasStepEditContent = true;

                        e.Handled = true;
                        return;
                    }
                    toolStepConfig.CmdOpenStep.Execute(null);
                }
            }
        }
    }
}
