/*
 * Shows a view model inside a Syncfusion chromeless dialog window and changes its behaviour based
 * on which interfaces that view model implements. When the template is applied, the window puts
 * the content into PART_Presenter and wires OK and Cancel either to the template buttons or to
 * events raised by the view model. It also subscribes to key, focus, activation and layout events.
 * OK validates and saves through a relay command, then either sets DialogResult or closes the
 * window. Closing with unsaved changes asks whether to save. Window position, size and state are
 * restored from ProcessEditorSizeService on load and stored back whenever they change.
 */
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.Services;
using BPAClientServices.ViewModelBase.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Syncfusion.Windows.Shared;

namespace BPAClientControl.BPAView.Templates
{
    public class DialogTemplate : ChromelessWindow
    {
        static DialogTemplate()
        {
            // Makes the theme look up a style keyed to DialogTemplate; that style's template must
            // supply the PART_ elements that OnApplyTemplate looks up by name.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogTemplate), new FrameworkPropertyMetadata(typeof(DialogTemplate)));
        }

        /// <summary>
        /// Decides how a finished save ends the dialog: modal dialogs get DialogResult set,
        /// non-modal ones are closed. It also lets a saved non-modal dialog close without the
        /// change prompt.
        /// </summary>
        public bool IsModal { get; set; } = true;

        public DialogTemplate()
        {
            this.Saved = false;
        }

        public DialogTemplate(bool modal)
        {
            // Saved keeps its default of false here as well.
            IsModal = modal;
        }

        /// <summary>
        /// Set to true after a successful OK or after a successful save in the close prompt;
        /// OnCancel and the start of the close prompt reset it to false.
        /// </summary>
        public bool Saved { get; set; }

        protected virtual object DlgTemplateContent
        {
            // Derived classes can override this to present something other than the DataContext in
            // PART_Presenter.
            get { return this.DataContext; }
        }

        /// <summary>
        /// Write-only from outside; SaveUI reads it as the item that receives the edits and is
        /// saved in place of the edited view model.
        /// </summary>
        public virtual object DlgTemplateOriginalVMContent { private get; set; }

        public System.Windows.Visibility MinimizeBoxVisibility { get; set; }
        public System.Windows.Visibility MaximizeBoxVisibility { get; set; }
        public ISystemContainerItem Container { get; set; }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Runs after the base handling, so the view model sees every key that reaches this
            // window.
            IAcceptKeys acceptkey = this.DataContext as IAcceptKeys;
            if (acceptkey != null)
            {
                acceptkey.OnKeyPress(e);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must define PART_Presenter as a ContentPresenter; otherwise the cast
            // throws or cp is null and the next line throws.
            ContentPresenter cp = (ContentPresenter)Template.FindName("PART_Presenter", this);
            cp.Content = DlgTemplateContent;
            
            IManageResize setsize = this.DataContext as IManageResize;

            //This could happen when the Dialog is not loaded with UI. Please see app.GetDialog
            try
            {
                IHasDisplayInfo displayInfo = this.DataContext as IHasDisplayInfo;
                if (displayInfo != null)
                {
                    displayInfo.DisplayID = new WindowInteropHelper(this).Handle.ToInt32();
                }
            }
            catch (Exception)
            {
            }

            // The is-check guards setsize, which is null when the view model does not implement
            // IManageResize.
            if (this.DataContext is IManageResize && !setsize.AllowResize)
            {
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
            }

            Button btnOK = (Button)Template.FindName("PART_OKButton", this);
            Button btnCancel = (Button)Template.FindName("PART_CancelButton", this);

            System.Windows.FrameworkElement configPanel = (System.Windows.FrameworkElement)Template.FindName("PART_ConfigurationPanel", this);

            // The configuration panel is shown only for an IConfigurableItem that does not supply
            // its own commands. Among the other view models, only those implementing
            // IRouteDialogCommands can end the dialog through OK/Cancel events.
            if ((this.DataContext is IConfigurableItemCommands) || !(this.DataContext is IConfigurableItem))
            {
                configPanel.Visibility = System.Windows.Visibility.Collapsed;

                if (this.DataContext is IRouteDialogCommands)
                {
                    IRouteDialogCommands command = this.DataContext as IRouteDialogCommands;
                    command.OKClick += OnOK;
                    command.CancelClick += OnCancel;
                }
            }
            else //default config dlg stuff
            {
                // Default configuration dialogs use the template's own OK and Cancel buttons.
                btnOK.Click += this.OnOK;
                btnCancel.Click += this.OnCancel;
            }

            if (this.DataContext is IAllowOnTop)
            {
                var topmost = (this.DataContext as IAllowOnTop).AlwaysOnTop;
                if (topmost)
                {
                    // The handler re-asserts Topmost on every loss of keyboard focus.
                    this.PreviewLostKeyboardFocus += DialogTemplate_PreviewLostKeyboardFocus;
                }
            }

            // Activated fires each time the window gains activation, so the view model's Loaded()
            // can run many times per dialog.
            this.Activated += DialogTemplate_Activated;
            this.SizeChanged += DialogTemplate_SizeChanged;
            this.LocationChanged += DialogTemplate_LocationChanged;
            this.StateChanged += DialogTemplate_StateChanged;
            this.Loaded += DialogTemplate_Loaded;

            this.PreviewKeyDown += DialogTemplate_PreviewKeyDown;
        }

        private void DialogTemplate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog only while focus is inside it; Close still runs OnClosing,
            // so unsaved changes are still prompted for.
            if (e.Key == Key.Escape && this.IsKeyboardFocusWithin)
            {
                this.Close();
                e.Handled = true;
            }
        }

        private void DialogTemplate_Activated(object sender, EventArgs e)
        {
            if (this.DataContext is IHandleLoaded bpaItem)
            {
                bpaItem.Loaded();
            }
        }

        //Keeps the window topmost when it loses keyboard focus
        private void DialogTemplate_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Window win = (Window)sender;
            win.Topmost = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            var vm = this.DataContext;

            // If this is a configurable item, and the current DialogResult
            // is not true (e.g. if the user didn't click OK), and if it's current 
            // value in the dialog is different from the original value
            // that was passed in, then ask the user to save the changes.
            IConfigurableItem configItem = vm as IConfigurableItem;
            // A DialogResult of true means the OK path has already saved, so no prompt is needed.
            if (configItem != null && this.DialogResult != true)
            {
                // A non-modal dialog already saved through OK closes at once, skipping both the
                // prompt and the delay below.
                if (!this.IsModal && this.Saved)
                {
                    CleanUpDialog();
                    return;
                }
                if (configItem.HasChanged)
                {
                    Saved = false;
                    // Answering No leaves e.Cancel false, so the dialog closes without saving and
                    // HasChanged stays set.
                    MessageBoxResult r= BpaMessageBox.ShowQuestion(System.Windows.Application.Current.MainWindow?.Title + " - Data changed. Do you want to save changes?", configItem.DisplayName + " has changed. Do you want to save changes?",
                         MessageBoxButton.YesNoCancel, this);
                    if (r == MessageBoxResult.Yes)
                    {
                        // check if validation is needed.
                        var valid = configItem as ISupportsValidation;
                        if (valid != null)
                        {
                            if (valid.IsValid())
                            {
                                if (TrySave())
                                {
                                    configItem.HasChanged = false;
                                    Saved = true;
                                }
                            }
                            else // save changes is true but not all editing fields are valid.
                            {
                                // Invalid fields keep the dialog open so the user can correct
                                // them.
                                e.Cancel = true;
                            }
                        }
                        else // doesn't require validation
                        {
                            if (TrySave())
                            {
                                configItem.HasChanged = false;
                                Saved = true;
                            }
                        }
                    }
                    // Cancels closing the dialog
                    if (r == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                    // call the ok click of the dialog itself.
                    if (Saved == true && IsModal)
                    {
                        // Setting DialogResult on a modal window makes ShowDialog return true to
                        // the caller.
                        this.DialogResult = true;
                    }
                }
            }

            // remove the event handlers
            if (!e.Cancel)
            {
                // wait a bit for the mouse cursor to move after the OK click for a describe...
                Thread.Sleep(50);
                // Only the view-model event subscriptions are removed here; the template button
                // handlers stay attached.
                CleanUpDialog();
            }

            // Both failure paths cancel the close so the edits are not lost.
            // SaveNotAllowedException does so silently, while any other exception also shows its
            // message.
            bool TrySave()
            {
                try
                {
                    configItem.Save();
                    return true;
                }
                catch (SaveNotAllowedException)
                {
                    e.Cancel = true;
                    return false;
                }
                catch (Exception exception)
                {
                    e.Cancel = true;
                    BpaMessageBox.Show(System.Windows.Application.Current.MainWindow?.Title, exception.Message);
                    return false;
                }
            }
        }

        private void CleanUpDialog()
        {
            if (this.DataContext is IRouteDialogCommands)
            {
                IRouteDialogCommands command = this.DataContext as IRouteDialogCommands;

                if (command != null)
                {
                    // Unsubscribing stops a view model that outlives the window from holding
                    // references to it or raising OK/Cancel into a closed dialog.
                    command.CancelClick -= OnCancel;
                    command.OKClick -= OnOK;
                }
            }
        }

        private void DialogTemplate_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ILayoutObjectData)
            {
                // Looks up the stored layout for this view model; null means none has been saved
                // yet.
                var layout = ProcessEditorSizeService.Get(this.DataContext as ILayoutObjectData);
                if (layout != null)
                {
                    double virtualScreenTop = SystemParameters.VirtualScreenTop;
                    double virtualScreenLeft = SystemParameters.VirtualScreenLeft;
                    double virtualScreenWidth = SystemParameters.VirtualScreenWidth;
                    double virtualScreenHeight = SystemParameters.VirtualScreenHeight;
                    double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;
                    double primaryScreenHeight = SystemParameters.PrimaryScreenHeight;
                    // The stored position is kept only if it lies inside the virtual screen,
                    // otherwise the window moves to its left or top edge. The check compares
                    // against the right and bottom edge of the virtual screen.
                    this.Left = layout.Left > virtualScreenLeft && layout.Left < virtualScreenLeft + virtualScreenWidth ? layout.Left : virtualScreenLeft;
                    this.Top = layout.Top > virtualScreenTop && layout.Top < virtualScreenTop + virtualScreenHeight ? layout.Top : virtualScreenTop;
                    // Example with a virtual screen starting at -1920 and 3840 wide, and a
                    // 1920-wide primary screen. A stored Left of 2500 lies outside (-1920, 1920)
                    // and becomes -1920; since the bounds are exclusive, a stored Left of exactly
                    // -1920 also takes the fallback. A stored Width of 4000 is not below 3840, so
                    // the width becomes 960.
                    this.Width = layout.Width < virtualScreenWidth ? layout.Width : primaryScreenWidth / 2;
                    this.Height = layout.Height < virtualScreenHeight ? layout.Height : primaryScreenHeight / 2;
                    this.WindowState = layout.State;

                }
                else
                {
                    // Without a stored layout, the editor opens maximized and borderless.
                    this.WindowState = WindowState.Maximized;
                    this.WindowStyle = WindowStyle.None;
                }
            }
        }

        private void DialogTemplate_LocationChanged(object sender, EventArgs e)
        {
            // Fires continuously while dragging, so the layout is stored on every intermediate
            // position.
            SaveLayout();
        }

        private void DialogTemplate_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SaveLayout();
        }

        private void DialogTemplate_StateChanged(object sender, EventArgs e)
        {
            SaveLayout();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            // Close runs OnClosing, which may still prompt to save if the view model reports
            // changes.
            this.Saved = false;

            this.Close();
        }

        private void OnOK(object sender, EventArgs e)
        {
            // config is null when the DataContext is not an IConfigurableItem, such as a view
            // model that routes its own OK event.
            IConfigurableItem config = this.DataContext as IConfigurableItem;
            try
            {
                // do some error checking here.
                SaveUI(config);
                // Reached only when SaveUI returns without throwing.
                this.Saved = true;
            }
            catch (ArgumentException)
            {
                // leave the save in a False state so the user is forced
                // to look at the dialog.
                this.Saved = false;
            }
            catch (Exception exception)
            {
                // Any other failure is reported and the dialog stays open; Saved keeps its
                // previous value.
                BpaMessageBox.ShowError(System.Windows.Application.Current.MainWindow?.Title + " - " + this.Title, exception.Message);
                return;
            }
        }

        protected virtual void SaveUI(IConfigurableItem config)
        {
            IConfigurableItem originalConfigForClone = this.DlgTemplateOriginalVMContent as IConfigurableItem;

            ISupportsValidation validation = config as ISupportsValidation;
            if (validation != null && !validation.IsValid())
            {
                // OnOK catches this exception type to keep the dialog open without an error box.
                throw new System.ArgumentException("Invalid object");
            }

            // Builds the command with a condition that always allows it and with the DataContext
            // as ISystemItem, which may be null.
            var execCmd = RelayCmdFactory.CreateCommand(
                () =>
                {
                    // When an original item is set, it is passed to config.Copy and saved itself;
                    // otherwise the edited view model is saved directly.
                    config.Copy(originalConfigForClone);
                    if (originalConfigForClone == null)
                    {
                        config.Save();
                    }
                    else
                    {
                        originalConfigForClone.Save();
                    }
                },
                () => true,
                this.DataContext as ISystemItem);

            // The action passed as the parameter ends the dialog. For a modal window, setting
            // DialogResult closes it and makes OnClosing skip the prompt. A non-modal window is
            // closed through OnClosing instead.
            execCmd.Execute(new Action(() =>
            {
                if (IsModal)
                {
                    this.DialogResult = true;
                }
                else
                {
                    this.Close();
                }
            }
            )); 
        }

        protected void SaveLayout()
        {
            // Size and position changes raised before the window is loaded are not stored.
            if (IsLoaded)
            {
                if (this.DataContext is ILayoutObjectData)
                {
                    // Stored per view model and read back by DialogTemplate_Loaded the next time
                    // such a dialog opens.
                    ProcessEditorSizeService.Save(this.DataContext as ILayoutObjectData, new WindowLayout
                    {
                        Left = this.Left,
                        Top = this.Top,
                        Height = this.Height,
                        Width = this.Width,
                        State = this.WindowState
                    });
                }
            }
        }
    }
}
