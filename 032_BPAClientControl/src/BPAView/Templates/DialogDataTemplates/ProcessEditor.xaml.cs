/*
 * Code-behind for the process designer window, which hosts a diagram, two browsers, an errors box
 * and a dockable step view over a ProcessDesignerModel. Each control's Loaded handler stores it in
 * a field, and the diagram and browser handlers also hand the model and its ThisTask delegates
 * that reach back into those controls. Property changes on the model and the task drive the widths
 * of columns 0 and 2 of _diagramGrid, with the step view's pixel width kept in _stepViewWidth
 * while it is hidden. Changing the DataContext moves the event subscriptions to the new model.
 * Closing takes two passes: the first is cancelled while the model decides, and the second saves
 * the window layout.
 */
using BPAClientControl.BPAView.Controls;
using BPAClientControl.BPAViewModel;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.Services;
using BPAClientServices.ViewModelBase;
using BPAClientServices.ViewModelBase.Commands;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.UI.Xaml.Diagram.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Browser = BPAClientControl.BPAView.Controls.Browser;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for ProcessEditor.xaml
    /// </summary>
    public partial class ProcessEditor : Window
    {
        /// <summary>
        /// Most of these control fields stay null until their Loaded handlers run, so handlers that
        /// read them depend on those controls having loaded first.
        /// </summary>
        ToggleButton _tbStepView;
        Browser _mainBrowser;
        Browser _scriptBrowser;
        TextBox _errorsTextBox;
        BPADiagram _diagram;
        /// <summary>
        /// Holds the task that was subscribed to at attach time, so DetachModel unsubscribes from
        /// that same object.
        /// </summary>
        IContainerTask _thisTask;
        ProcessDesignerModel _model;
        AnnotationAssistant _annotationAssistant;
        /// <summary>
        /// Last tab index accepted while no step edit content was open; selection is snapped back
        /// to it while such content exists.
        /// </summary>
        int _currentTab;
        /// <summary>
        /// Stays false until the model's OnClosing returns true, which turns the next Closing pass
        /// into a layout save.
        /// </summary>
        bool _allowClose;
        /// <summary>
        /// Remembers the step view column's width while it is collapsed; it starts at 375 pixels
        /// before any width has been saved.
        /// </summary>
        GridLength _stepViewWidth = new GridLength(375, GridUnitType.Pixel);

        public ProcessEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the step preview is closed without an IConfigurableSubitem context, and acts
        /// on the first selected node's content. Unsaved changes, outside step edit, bring up a
        /// Yes/No/Cancel prompt whose actions close or keep the step; with no changes the docked
        /// tool is closed directly.
        /// </summary>
        private void HandleStepViewEvent()
        {
            var diagramSelections = _diagram.SelectedItems.Nodes.OfType<INode>();
            if (diagramSelections.Any())
            {
                // FirstOrDefault cannot return null here because Any succeeded, but Content may
                // not be a ToolStepConfig, and then activeContent is null.
                var activeContent = diagramSelections.FirstOrDefault().Content as ToolStepConfig;
                if (activeContent != null && activeContent.StepPreviewModel.HasChanged && !_model.IsStepEdit)
                {
                    // Yes saves only when validation passes, then clears the diagram selection; if
                    // validation fails the changed flag is cleared and the dock hidden without
                    // saving. No discards and closes the preview, and Cancel does nothing, so the
                    // step stays selected and open.
                    var cmdSaveYesNoCancel = RelayCmdFactory.CreateYesNoCancelCommand<SystemItem>(item =>
                                                                                            {
                                                       var model = activeContent.StepPreviewModel;
                                                       if (model != null)
                                                       {
                                                           if (model.Validate())
                                                           {
                                                               activeContent.StepPreviewModel.Save();
                                                               activeContent.HasChanged = true;
                                                               (_diagram.DataContext as ProcessDesignerModel)?.CmdSelectionClear.Execute(null);
                                                               (_tbStepView.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
                                                           }
                                                           else
                                                           {
                                                               activeContent.HasChanged = false;
                                                               (_tbStepView.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
                                                           }
                                                       }
                                                   },
                                                   item =>
                                                   {
                                                       activeContent.StepPreviewModel.DiscardChanges();
                                                       activeContent.StepPreviewModel.CmdClose.Execute(null);
                                                       (_diagram.DataContext as ProcessDesignerModel)?.CmdSelectionClear.Execute(null);
                                                       (_tbStepView.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
                                                   },
                                                   item =>
                                                   {

                                                   },
                                                   item => true,
                                                   activeContent.ToolName,
                                                   item => $"Step '{item.DisplayName}' has changed. Do you want to save changes?");
                    // Returning here skips CloseDockedTool below, because the prompt's actions do
                    // the closing themselves.
                    cmdSaveYesNoCancel.Execute(activeContent);
                    return;
                }
                else if (activeContent is ToolStepDecision toolStepDecision && toolStepDecision.HasChanged)
                {
                    // Same prompt for a decision step, but saving and discarding both end in
                    // CloseDockedTool instead of only clearing the selection.
                    var cmdSaveYesNoCancel = RelayCmdFactory.CreateYesNoCancelCommand<SystemItem>(item => {
                        if (toolStepDecision.Validate())
                        {
                            toolStepDecision.Save();
                            CloseDockedTool(activeContent);
                        }
                        else
                        {
                            toolStepDecision.HasChanged = false;
                            (_tbStepView.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
                        }
                       },
                   item => {
                       toolStepDecision.DiscardChanges();
                       toolStepDecision.CmdClose.Execute(null);
                       CloseDockedTool(activeContent);
                   },
                   item => { },
                   item => true,
                   toolStepDecision.ToolName,
                   item => $"Step '{item.DisplayName}' has changed. Do you want to save changes?");
                    cmdSaveYesNoCancel.Execute(toolStepDecision);
                    return;
                }
                // Reached when nothing needs saving.
                CloseDockedTool(activeContent);
            }
        }

        /// <summary>
        /// Toggles on whether the step's preview model is the diagram's active content. If it is,
        /// the selection and the active content are cleared. If not, the step edit flags are reset
        /// and the preview model becomes the active content. The dock is hidden on both paths.
        /// </summary>
        private void CloseDockedTool(ToolStepConfig activeContent)
        {
            if (BPADiagramAttachedCommands.GetActiveContent(_diagram) == activeContent.StepPreviewModel)
            {
                (_diagram.DataContext as ProcessDesignerModel)?.CmdSelectionClear.Execute(null);
                _diagram.ClearActiveContent();
                (_tbStepView.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
            }
            else
            {
                _model.HasStepEditContent = false;
                _model.IsStepEdit = false;
                ToolStepDecision.IsBeingConfigured = false;
                BPADiagramAttachedCommands.SetActiveContent(_diagram, activeContent.StepPreviewModel);
            }
            (_tbStepView.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns the first descendant of type T whose
        /// Name equals childName, or the first T of all when childName is null or empty, and null
        /// if none matches. A T whose name does not match is not searched below, because recursion
        /// only happens into children that are not T.
        /// </summary>
        public T FindChild<T>(DependencyObject parent, string childName)
           where T : DependencyObject
        {
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (!(child is T))
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;

                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Kept so ValidateScript_Click can write validation text into it.
            _errorsTextBox = (TextBox)sender;
        }

        private void ContentPresenter_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Gives the model a callback that returns, in screen coordinates, the bounds of whichever
        /// browser is visible, checking the main browser first, then the script browser, and
        /// returning an empty Rect if neither is visible.
        /// </summary>
        private void designerBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            _mainBrowser = sender as Browser;
            var model = (ProcessDesignerModel)_mainBrowser.DataContext;
            model.GetDockedBrowserRect = () =>
                                         {
                                             if (_mainBrowser.IsVisible)
                                             {
                                                 var pointOnScaffolding = _mainBrowser.PointToScreen(new Point(0, 0));
                                                 return new Rect(pointOnScaffolding, _mainBrowser.RenderSize);
                                             }

                                             // Reads the field when the callback is called, so it
                                             // relies on ScriptBrowser_Loaded having run by then.
                                             if (_scriptBrowser.IsVisible)
                                             {
                                                 var pointOnScaffolding = _scriptBrowser.PointToScreen(new Point(0, 0));
                                                 return new Rect(pointOnScaffolding, _scriptBrowser.RenderSize);
                                             }

                                             return new Rect();
                                         };
        }

        private void ScriptBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            _scriptBrowser = sender as Browser;
        }

        private void TbStepView_Loaded(object sender, RoutedEventArgs e)
        {
            _tbStepView = (ToggleButton)sender;
            (_tbStepView.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
        }

        private void BpaDiagram_Loaded(object sender, RoutedEventArgs e)
        {
            _diagram = sender as BPADiagram;

            _diagram.PropertyChanged += Diagram_PropertyChanged;

            var model = (ProcessDesignerModel)_diagram.DataContext;
            // The model keeps zoom as a percentage and the diagram as a factor, so a ZoomMaximum
            // of 400 becomes a MaxZoom of 4.0.
            _diagram.MaxZoom = model.ZoomMaximum / 100d;
            _diagram.MinZoom = model.ZoomMinimum / 100d;

            model.SyncZoomToUI();
            // These delegates let the task set, clear and read the diagram's active content
            // without holding a reference to the diagram.
            model.ThisTask.SetViewContentDelegate = _diagram.SetActiveContent;
            model.ThisTask.SetViewContentDirectlyDelegate = _diagram.SetActiveContentDirectly;
            model.ThisTask.ClearViewContentDelegate = _diagram.ClearActiveContent;
            model.ThisTask.GetActiveContentDelegate = _diagram.GetActiveContent;
            // The assistant's callback only flags the model as having annotation changes.
            _annotationAssistant = new AnnotationAssistant(() => model.AnnotationChanged = true);

            _diagram.Info.AnnotationChanged += (_, args) => _annotationAssistant.AnnotationChanged(args);
            model.AnnotationEditing = _annotationAssistant.AnnotationEditing;

        }

        private void Diagram_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Turns the factor back into a percentage and truncates it, so a Zoom of 1.25
                // gives 125 and a Zoom of 0.999 gives 99.
                case nameof(_diagram.Zoom):
                    ((ProcessDesignerModel)((BPADiagram)sender).DataContext).ZoomLevel = (int)(_diagram.Zoom * 100);
                    break;
            }
        }

        private void ThisTask_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_thisTask.StepViewDockEnabled):
                    // During step edit, Model_PropertyChanged owns the column widths, so dock
                    // toggles are ignored.
                    if (_model.IsStepEdit)
                        return;

                    if (_thisTask.StepViewDockEnabled)
                    {
                        _diagramGrid.ColumnDefinitions[2].Width = _stepViewWidth;
                    }
                    else
                    {
                        // Saves the current width before collapsing, so a user-resized panel
                        // reopens at that size.
                        _stepViewWidth = _diagramGrid.ColumnDefinitions[2].Width;
                        _diagramGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Pixel);
                    }
                    break;
            }
        }

        private void TbStepView_Click(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as ToggleButton;
            // The toggle's checked state is read from StepViewEnabledManually and flipped here
            // instead of through its binding.
            var prevState = (toggleButton.DataContext as ProcessDesignerModel).ThisTask.StepViewEnabledManually;
            (toggleButton.DataContext as ProcessDesignerModel).ThisTask.StepViewEnabledManually = !prevState;
            if (prevState)
            {
                // If this was previously checked we need to close the panel. The Event 'Unchecked' isn't called
                // earlier since the check happens in the click event, not a regular PropertyChanged (IsChecked bound to viewmodel).
                (toggleButton.DataContext as ProcessDesignerModel).ThisTask.StepViewDockEnabled = false;
            }
        }

        private void TbStepView_Checked(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as ToggleButton;
            var task = (toggleButton.DataContext as ProcessDesignerModel).ThisTask;
            // Showing the dock sets the flag that ThisTask_PropertyChanged turns into a column
            // width.
            if (task != null)
                task.StepViewDockEnabled = true;
        }

        private void Button_ClickStepPreviewClose(object sender, RoutedEventArgs e)
        {
            // Subitem previews close themselves; any other context goes through the save prompt
            // for the selected step.
            if (((Button)sender).DataContext is IConfigurableSubitem model)
            {
                model.Close();
            }
            else
            {
                HandleStepViewEvent();
            }
        }

        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_model.IsStepEdit):
                    // Entering step edit collapses column 0 and gives column 2 all remaining
                    // space, saving its pixel width first only when IsStepEditChecked is set.
                    if (_model.IsStepEdit)
                    {
                        _diagramGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
                        if (_model.IsStepEditChecked)
                        {
                            _stepViewWidth = _diagramGrid.ColumnDefinitions[2].Width;
                        }
                        _diagramGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
                    }
                    else
                    {
                        // Leaving step edit restores column 0 and either puts column 2 back at the
                        // saved width as pixels or collapses it.
                        _diagramGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        _diagramGrid.ColumnDefinitions[2].Width = _model.IsStepEditChecked ? new GridLength(_stepViewWidth.Value, GridUnitType.Pixel)
                                                                                           : new GridLength(0, GridUnitType.Pixel);
                    }
                    break;
            }
        }

        private void ValidateScript_Click(object sender, RoutedEventArgs e)
        {
            var model = (sender as Button).DataContext as ProcessDesignerModel;
            model.ThisTask.Validate();
            // Depends on the errors TextBox having loaded; the task builds ValidationText during
            // Validate.
            _errorsTextBox.Text = model.ThisTask.ValidationText;
        }

        private async void ToolBarImageButton_ClickSaveButton(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only SaveNotAllowedException is caught, so a refused save leaves the editor as
                // it is.
                await _model.SaveAsync(false);
            }
            catch (SaveNotAllowedException)
            { }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabControl = (TabControl)sender;

            var viewModel = (ProcessDesignerModel)tabControl.DataContext;
            if (viewModel == null)
            {
                return;
            }

            // Setting SelectedIndex raises SelectionChanged again; that nested call finds the same
            // flag set and writes the same index, so the tab cannot change while step edit content
            // is open.
            if (viewModel.HasStepEditContent)
            {
                tabControl.SelectedIndex = _currentTab;
            }
            else
            {
                _currentTab = tabControl.SelectedIndex;
            }

            // The script tab counts as visible only when it is the selected item after any
            // snap-back above.
            viewModel.IsScriptVisible = tabControl.SelectedItem == tabScript;
        }

        private void AnnotationBox_TextChanged(object sender, TextChangedEventArgs e) => _annotationAssistant.UpdateAnnotation(((TextBox)sender).Text);

        private void BpaDiagram_PreviewDragEnter(object sender, DragEventArgs e)
        {
            // Only drags that carry data under the ToolModule or ToolStepConfig type names are
            // accepted; any other payload gets no drop effect.
            e.Effects = e.Data.GetData(nameof(ToolModule)) == null && e.Data.GetData(nameof(ToolStepConfig)) == null
                ? DragDropEffects.None
                : e.Effects;
            e.Handled = true;
        }

        private void AnnotationBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not TextBox textBox)
                return;
            // The paste handler cleans clipboard text before it reaches the annotation box.
            DataObject.AddPastingHandler(textBox, AnnotationBox_OnPaste);

            // Connectors are deselected only when the collection is an ObservableCollection of
            // IConnector.
            if (_diagram.Connectors is ObservableCollection<IConnector> connectors)
            {
                connectors.ForEach(conn => { conn.IsSelected = false; });
            }

            // Focusing and selecting all lets typing replace the annotation straight away.
            textBox.Focus();
            textBox.SelectAll();
        }

        private void AnnotationBox_OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            //validate clipboard data not empty and is a string type
            var dataPresent = e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true);
            // Autoconversion is allowed, so any data that converts to Unicode text is accepted;
            // anything else cancels the paste.
            if (!dataPresent)
            {
                e.CancelCommand();
                return;
            }

            //get the clipboard data as a string
            string text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;

            if (sender is not TextBox pasteBox)
                return;
            //remove all newlines and reconstruct the clipboard data
            text = text.Replace(Environment.NewLine, " ");
            // Only the exact Environment.NewLine sequence is replaced, so on Windows "a\r\nb"
            // becomes "a b", while a lone "\n" remains.
            e.DataObject = new DataObject(DataFormats.UnicodeText, text);
        }

        private void AnnotationBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling Return stops it from inserting a line break and switches the enclosing
            // AnnotationEditor's Mode to Edit.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                var annotationEditor = (e.OriginalSource as DependencyObject)?.FindVisualParent<AnnotationEditor>();
                if (annotationEditor != null)
                {
                    annotationEditor.Mode = ContentEditorMode.Edit;
                }
            }
        }

        private void ToolBarImageButton_ClickCloseButton(object sender, RoutedEventArgs e)
        {
            if (_model == null) return;
            // A missing command counts as not executable, so the button does nothing.
            if (_model.CmdClose?.CanExecute() ?? false)
            {
                _model.CmdClose.Execute();
            }
        }

        private async void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without a model the window closes straight away and no layout is saved.
            if (_model == null) return;

            if (!_allowClose)
            {
                // Cancel must be set before the first await, because the close decision is made
                // when the handler returns to its caller.
                e.Cancel = true;

                // Queue for execution, hopefully allowing the background closing to finish.
                await Task.Yield();

                // If the model refuses, the window stays open and _allowClose stays false, so the
                // next attempt asks again.
                var closingResult = await _model.OnClosing();
                if (closingResult)
                {
                    _allowClose = true;
                    // Closing again re-enters this handler with _allowClose set, which takes the
                    // layout-saving branch.
                    Close();
                }

            }
            else
            {
                // The saved bounds are the restored-state values together with the current
                // WindowState, so a maximized window reopens maximized.
                if (this.DataContext is ILayoutObjectData analyticData)
                {
                    var realSize = new WindowLayout()
                    {
                        Left = Left,
                        Top = Top,
                        Height = this.Height,
                        Width = this.Width,
                        State = WindowState
                    };
                    ProcessEditorSizeService.Save(analyticData, realSize);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native window handle exists by the time Loaded fires and is passed to the model
            // as a number.
            _model.DisplayId = new WindowInteropHelper(this).Handle.ToInt32();

            if (this.DataContext is ILayoutObjectData analyticData)
            {
                var size = ProcessEditorSizeService.Get(analyticData);
                if (size is not null)
                {
                    var systemWindows = SystemParameters.VirtualScreenTop;
                    var systemWindowsLeft = SystemParameters.VirtualScreenLeft;
                    var systemWindowsWidth = SystemParameters.VirtualScreenWidth;
                    var systemWindowsHeight = SystemParameters.VirtualScreenHeight;
                    var systemPrimaryWidth = SystemParameters.PrimaryScreenWidth;
                    var systemPrimaryHeight = SystemParameters.PrimaryScreenHeight;

                    // Stored positions are compared against the virtual screen's right and bottom
                    // edge, and a position exactly on the left or top edge
                    // counts as out of range and is reset to that edge. A width or height not
                    // smaller than the virtual screen falls back to half the primary screen, for
                    // example 1920 becomes 960.
                    Left = size.Left > systemWindowsLeft && size.Left < systemWindowsLeft + systemWindowsWidth ? size.Left : systemWindowsLeft;
                    Top = size.Top > systemWindows && size.Top < systemWindows + systemWindowsHeight ? size.Top : systemWindows;
                    Width = size.Width < systemWindowsWidth ? size.Width : systemPrimaryWidth / 2;
                    Height = size.Height < systemWindowsHeight  ? size.Height : systemPrimaryHeight / 2;

                    // State is applied after the bounds, so a saved Maximized state wins over the
                    // clamped position.
                    WindowState = size.State;
                }
                else
                {
                    // With no stored layout the editor opens maximized.
                    WindowState = WindowState.Maximized;
                }
            }
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_model != null)
            {
                DetachModel();
            }

            // A DataContext that is not a ProcessDesignerModel makes this cast throw.
            _model = (ProcessDesignerModel)DataContext;

            if (_model != null)
            {
                // The model gets a reference back to this window, and the task is captured for a
                // matching unsubscribe later.
                _model.Window = this;
                _model.PropertyChanged += Model_PropertyChanged;
                _thisTask = _model.ThisTask;
                _thisTask.PropertyChanged += ThisTask_PropertyChanged;
            }
        }

        /// <summary>
        /// Removes both subscriptions and drops the model; _thisTask is left in place but is no
        /// longer listened to.
        /// </summary>
        private void DetachModel()
        {
            if (_model != null)
            {
                _thisTask.PropertyChanged -= ThisTask_PropertyChanged;
                _model.PropertyChanged -= Model_PropertyChanged;
                _model = null;
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing on unload keeps the model from holding on to this window through its
            // events.
            DetachModel();
        }
    }
}
