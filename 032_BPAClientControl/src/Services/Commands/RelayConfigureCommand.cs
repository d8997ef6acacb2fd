/*
 * Runs a producer function, as a task through ITaskProcessor when one is given, and opens the
 * object it returns for configuration. Execute hands the result to ConfigureItem, which uses the
 * object's own Configure method when there is one. It falls back to a TTemplate window when that
 * method is missing or throws NotSupportedException. API items are cloned so a modal dialog edits
 * a copy; on OK the copy's APIItem is written back, new items are added to the container, and the
 * container is refreshed. Non-modal dialogs do this work later, from the window's Closed event,
 * using ObjectToConfigure and _isNewItem as shared state.
 */
using BPAClientServices.Exceptions;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Commands;
using System;
using System.Windows;
using System.Windows.Controls;

using BPAClientControl.BPAView.Templates;
using BPAClientControl.Themes;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Linq;
using System.Windows.Interop;
using BPAClientServices.Interfaces;
using BPAClientServices.Model.Containers;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientControl.BPAViewModel;

namespace BPAClientControl.Services.Commands
{
    /// <summary>
    /// Command providing for Item Configuration
    /// </summary>
    public class RelayConfigureCommand<T, TTemplate> : RelayCommand<T> where TTemplate : Window, new()
    {
        /// <summary>
        /// Errors whose HResult equals this value are dropped without a message in ConfigureItem
        /// and in the task continuation.
        /// </summary>
        private const int E_CONNECTIONLOST = unchecked((int)0x8007274D);
        private readonly Func<T, object> _exec;
        protected ITaskProcessor ApiCaller;
        protected readonly bool Modal;
        protected ISystemContainerItem Container;
        /// <summary>
        /// Last object passed to ConfigureItem; RefreshContainerForNonModalDialog reads it after a
        /// non-modal dialog closes.
        /// </summary>
        protected object ObjectToConfigure;
        /// <summary>
        /// Whether the object in an open non-modal dialog is new. It decides whether the container
        /// gets a child added and is reset after each refresh.
        /// </summary>
        private bool _isNewItem = false;

        /// <summary>
        /// The base command gets no action because Execute is overridden and invokes _exec itself.
        /// </summary>
        public RelayConfigureCommand(Func<T, object> execute, Predicate<T> canExec, ITaskProcessor apiCaller, bool modal, ISystemContainerItem container) : base(null, canExec)
        {
            ApiCaller = apiCaller;
            _exec = execute;
            Modal = modal;
            Container = container;
        }

        private void ConfigureItem(object objToConfigure)
        {
            ObjectToConfigure = objToConfigure;
            var itemToConfigure = objToConfigure as ISystemItem;
            var itemToConfigureConfigurable = objToConfigure as IConfigurableItem;
            var itemToConfigureConfigGui = objToConfigure as IConfigurationItem;
            var itemToConfigureApi = objToConfigure as IAPIItem;
            var clonable = objToConfigure as IClonableVM;
            try
            {
                // Cloning lets a modal dialog be cancelled without touching the original. If Clone
                // throws NotImplementedException, the original object is edited directly.
                if (itemToConfigureApi != null)
                {
                    // duplicate item to configure if API item to allow for ok and cancel interaction on dialogs
                    // if item to configure is a listviewitem then assume it cannot be cloned, but would watch for API Items
                    try
                    {
                        itemToConfigure = itemToConfigureConfigurable.Clone();
                    }
                    catch (NotImplementedException)
                    {
                    }
                }
                // Objects without their own configuration UI are sent to the template-window path
                // through this exception. Configure reaches the same path when it throws
                // NotSupportedException itself.
                if (itemToConfigureConfigGui == null)
                    throw new NotSupportedException();
                // In non-modal use, an already open window for the same formula subroutine or
                // designer APIID is focused instead of opening a second one.
                if (!AlreadyConfiguring(itemToConfigure))
                    itemToConfigureConfigGui.Configure();
            }
            catch (NotSupportedException)
            {
                if (Modal)
                {
                    var tpl = new TTemplate();
                    // check for customised dialog templates
                    if (tpl is DialogTemplate dlgTpl)
                    {
                        dlgTpl.IsModal = Modal;
                        // if using cloned copy of item check to see if it is API so that API can be updated
                        if (itemToConfigure != itemToConfigureApi)
                        {
                            dlgTpl.DlgTemplateOriginalVMContent = itemToConfigureApi;
                            if (clonable != null)
                            {
                                clonable.ClonedVM = itemToConfigure;
                            }
                        }
                        if (itemToConfigure is SystemItem systemItem)
                        {
                            dlgTpl.ResizeMode = systemItem.ResizeMode;
                        }
                    }
                    tpl.DataContext = itemToConfigure;
                    // work out if the item being configured was a new item
                    var isnew = false;
                    if (itemToConfigure is SystemApiItem sysapiItem)
                    {
                        isnew = sysapiItem.IsNew;
                    }
                    //
                    // check for a parent window to set that as owner window
                    //
                    SetParentWindow(tpl);
                    // This overrides the start location chosen in SetParentWindow, so modal
                    // dialogs always open centred on the screen.
                    tpl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    var result = tpl.ShowDialog();
                    // On OK the clone's APIItem is copied to the original through ApiCaller, a new
                    // SystemApiItem is added to an APIContainerItem, and the container is
                    // refreshed. Cancelling or closing the dialog leaves everything unchanged.
                    if (result != null && result == true)
                    {
                        if (itemToConfigureApi != null)
                        {
                            ApiCaller.Process(new Task(() => itemToConfigureApi.APIItem = ((IAPIItem)itemToConfigure).APIItem));
                        }

                        if (itemToConfigure is SystemApiItem)
                        {
                            var apiContainer = Container as APIContainerItem;
                            if (apiContainer != null)
                            {
                                if (isnew)
                                {
                                    apiContainer.AddChildItem(itemToConfigureApi);
                                }
                            }
                        }

                        Container?.Refresh();
                    }
                }
                else
                {
                    // check to see if adding a new item
                    if (itemToConfigure is SystemApiItem item)
                    {
                        _isNewItem = item.IsNew;
                    }

                    var tpl = new TTemplate();
                    if (tpl is DialogTemplate dlgTpl)
                    {
                        dlgTpl.IsModal = Modal;
                        // Copies are captured so this dialog's Closed handler restores its own
                        // object and new-item flag, even if another dialog has since overwritten
                        // the shared fields.
                        var objectForDialog = objToConfigure;
                        var isNewForDialog = _isNewItem;
                        tpl.Closed += (s, args) =>
                        {
                            ObjectToConfigure = objectForDialog;
                            _isNewItem = isNewForDialog;
                            RefreshContainerForNonModalDialog(s, args);
                        };
                        if (itemToConfigureConfigurable is SystemItem systemItem)
                        {
                            dlgTpl.ResizeMode = systemItem.ResizeMode;
                        }
                    }
                    // The non-modal window binds to the object as received, not to the clone.
                    tpl.DataContext = itemToConfigureConfigurable;
                    SetParentWindow(tpl);
                    tpl.Show();
                    tpl.Focus();
                }
            }
            catch (NotImplementedException)
            {
                // A NotImplementedException from Configure means the item has nothing to
                // configure, so it is shown as a warning rather than an error.
                if (itemToConfigure is IAPIItem item)
                {
                    BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Configuration", item.DisplayName + " requires no configuration", MessageBoxButton.OK);
                }
                else
                {
                    BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Configuration", "This item requires no configuration", MessageBoxButton.OK);
                }
            }
            catch (UIValidationException ex)
            {
                BpaMessageBox.Show(Application.Current.MainWindow?.Title ?? "", ex.Message, MessageBoxButton.OK,ex.IconType);
            }
            catch (Exception ex)
            {
                // Example: an exception with message 'Failed' and Data {Id: 7} is shown as 'Failed
                // (Id: 7,)'. With no Data entries, only the message is shown.
                if (ex.HResult == E_CONNECTIONLOST)
                    return;
                var exceptiondata = string.Empty;
                var exceptionMsg = ex.Message;
                exceptiondata = ex.Data.Keys.Cast<object>().Aggregate(exceptiondata, (current, exData) => current + $"{exData}: {ex.Data[exData]},");
                if (!string.IsNullOrEmpty(exceptiondata))
                    exceptionMsg = $"{exceptionMsg} ({exceptiondata})";
                BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), exceptionMsg);
            }
        }

        /// <summary>
        /// Finds an open window bound to a formula item of exactly the same type and
        /// SubroutineName, or returns null.
        /// </summary>
        private static Window GetWindow(SystemFormulaItem item)
        {
            var wnd = Application.Current.Windows.OfType<Window>().FirstOrDefault(theWindow => theWindow.DataContext is SystemFormulaItem 
                                                                                                                                    && theWindow.DataContext.GetType() == item.GetType() 
                                                                                                                                    && item.SubroutineName == ((SystemFormulaItem)theWindow.DataContext).SubroutineName);
            return wnd;
        }

        /// <summary>
        /// Same search for designer models, matched by exact type and APIID.
        /// </summary>
        private static Window GetWindow(ProcessDesignerModel item)
        {
            var wnd = Application.Current.Windows.OfType<Window>().FirstOrDefault(theWindow => theWindow.DataContext is ProcessDesignerModel
                                                                                              && theWindow.DataContext.GetType() == item.GetType()
                                                                                              && item.APIID == ((ProcessDesignerModel)theWindow.DataContext).APIID);
            return wnd;
        }

        /// <summary>
        /// Modal use never counts as already open. For non-modal use, a matching window is focused
        /// and true stops a second window from opening.
        /// </summary>
        private bool AlreadyConfiguring(ISystemItem item)
        {
            if (Modal) return false;
            var formulaItem = item as SystemFormulaItem;
            if (formulaItem != null)
            {
                var wnd1 = GetWindow(formulaItem);

                if (wnd1 != null)
                {
                    var option = wnd1.DataContext as SystemFormulaItem;
                    if (option != null && formulaItem.GetType() == option.GetType() && formulaItem.SubroutineName == option.SubroutineName)
                    {
                        wnd1.Focus();
                        return true;
                    }
                }
            }
            else
            {
                var designerItem = item as ProcessDesignerModel;
                if (designerItem != null)
                {
                    var wnd = GetWindow(designerItem);

                    if (wnd != null)
                    {
                        wnd.Focus();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ParentDisplayID is treated as a window handle. Zero, or a view model without
        /// IHasDisplayInfo, leaves the dialog without an owner, and any failure to resolve the
        /// handle is ignored.
        /// </summary>
        private static void SetParentWindow(TTemplate dialog)
        {
            // check for a parent window to set that as owner window
            var vm = dialog.DataContext as IHasDisplayInfo;
            if (vm != null && vm.ParentDisplayID != 0)
            {
                try
                {
                    var displayWindow = HwndSource.FromHwnd(new IntPtr(vm.ParentDisplayID));
                    if (displayWindow != null) dialog.Owner = displayWindow.RootVisual as Window;
                }
                catch (Exception)
                {
                    // ignore
                }
            }
            // Centred on the owner when one was found, otherwise on the screen.
            dialog.WindowStartupLocation = dialog.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }
        /// <summary>
        /// Closed handler for non-modal dialogs. It does nothing in modal use, when no object was
        /// recorded, or when a DialogTemplate closed without being saved.
        /// </summary>
        private void RefreshContainerForNonModalDialog(object sender, EventArgs e)
        {
            if (!Modal)
            {
                // only refresh this dialog's container if it has been saved and re-configured
                if (ObjectToConfigure == null)
                    return;
                var dialog = sender as DialogTemplate;
                if(dialog != null && !dialog.Saved) 
                    return;
                var itemToConfigure = ObjectToConfigure as ISystemItem;
                var itemToConfigureApi = ObjectToConfigure as IAPIItem;
                // The APIItem assignment is passed to ApiCaller as a task, as in the modal OK
                // path.
                if (itemToConfigureApi != null)
                {
                    ApiCaller.Process(new Task(() => itemToConfigureApi.APIItem = ((IAPIItem)itemToConfigure).APIItem));
                }
                if (itemToConfigure is SystemApiItem)
                {
                    var apiContainer = Container as APIContainerItem;
                    if (apiContainer != null && _isNewItem)
                        apiContainer.AddChildItem(itemToConfigureApi);
                }
                Container?.Refresh();
                // Cleared so a later close that is not for a new item does not add a child again.
                _isNewItem = false;
            }

        }

        /// <summary>
        /// With ApiCaller, the producer runs in a task, and a continuation on the synchronization
        /// context captured here opens the result. Without ApiCaller, the producer runs inline and
        /// its result is kept only if it is an ISystemItem.
        /// </summary>
        public override void Execute(object parameter)
        {
            var itemToBusy = parameter as ISystemItem;
            try
            {
                if (ApiCaller != null)
                {
                    var task = new Task<object>(() => _exec.Invoke((T)parameter));
                    // IsBusy is set before the task is handed to ApiCaller and cleared in the
                    // finally block once Execute returns.
                    if (itemToBusy != null) itemToBusy.IsBusy = true;

                    task.ContinueWith(x =>
                    {
                        try
                        {
                            object objToConfigure = x.Result;
                            ConfigureItem(objToConfigure);
                        }
                        catch (AggregateException ex)
                        {
                            // With a main window the error box is owned by it, and connection-lost
                            // errors are dropped silently only in that case.
                            if (Application.Current.MainWindow != null)
                            {
                                if (ex.InnerException.HResult == E_CONNECTIONLOST)
                                    return;
                                BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), ex.InnerException != null ? ex.InnerException.Message : ex.Message, MessageBoxButton.OK, Application.Current.MainWindow);
                            }
                            else
                            {
                                BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), ex.InnerException != null ? ex.InnerException.Message : ex.Message);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (Application.Current.MainWindow != null)
                            {
                                BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), ex.Message, MessageBoxButton.OK, Application.Current.MainWindow);
                            }
                            else
                            {
                                BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), ex.Message);
                            }
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    ApiCaller.Process(task);
                }
                else
                {
                    var objToConfigure = _exec.Invoke((T)parameter) as ISystemItem;
                    ConfigureItem(objToConfigure);
                }
            }
            catch (Exception ex)
            {
                BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), ex.Message);
            }
            finally
            {
                if (itemToBusy != null) itemToBusy.IsBusy = false;
            }
        }
    }
}
