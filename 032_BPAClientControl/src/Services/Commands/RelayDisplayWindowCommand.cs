/*
 * Runs a producer function, as a task through ITaskProcessor when one is given, and shows the
 * returned object through its own Configure method or in a TTemplate window. DisplayWindow uses
 * the same fallback as the configure command. A missing IConfigurationItem or a
 * NotSupportedException from Configure leads to the template window, and a NotImplementedException
 * yields a "requires no configuration" warning. Template windows get maximize and minimize boxes.
 * Modal ones are owned by the main window and refresh the container on OK; non-modal ones have no
 * owner and open centred on screen.
 */
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Exceptions;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientControl.BPAView.Templates;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace BPAClientControl.Services.Commands
{
    /// <summary>
    /// Command providing for Item Display as a window
    /// </summary>
    public class RelayDisplayWindowCommand<T, TTemplate> : RelayCommand<T> where TTemplate : Window, new()
    {
        private readonly Func<T, object> _exec;
        protected ITaskProcessor ApiCaller;
        protected readonly bool Modal;
        protected ISystemContainerItem Container;

        public RelayDisplayWindowCommand(Func<T, object> execute, Predicate<T> canExec, ITaskProcessor apiCaller, bool modal, ISystemContainerItem container) : base(null, canExec)
        {
            ApiCaller = apiCaller;
            _exec = execute;
            Modal = modal;
            Container = container;
        }
        private void DisplayWindow(object objToConfigure)
        {
            var itemToConfigure = objToConfigure as ISystemItem;
            var itemToConfigureConfigurable = objToConfigure as IConfigurableItem;
            var itemToConfigureConfigGui = objToConfigure as IConfigurationItem;
            var itemToConfigureApi = objToConfigure as IAPIItem;
            var clonable = objToConfigure as IClonableVM;
            try
            {
                // For API items a clone replaces itemToConfigure. The window's DataContext is the
                // copy when Clone succeeds and the original when it throws
                // NotImplementedException.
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
                if (itemToConfigureConfigGui == null)
                    throw new NotSupportedException();
                itemToConfigureConfigGui.Configure();
            }
            catch (NotSupportedException)
            {
                var tpl = new TTemplate();
                // check for customised dialog templates
                var dlgTpl = tpl as DialogTemplate;
                if (dlgTpl != null)
                {
                    dlgTpl.IsModal = Modal;
                    dlgTpl.MaximizeBoxVisibility = Visibility.Visible;
                    dlgTpl.MinimizeBoxVisibility = Visibility.Visible;
                }
                tpl.DataContext = itemToConfigure;
                if (Modal)
                {
                    // Owned by the main window and centred on it; only a true dialog result
                    // refreshes the container.
                    tpl.Owner = Application.Current.MainWindow;
                    tpl.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    var result = tpl.ShowDialog();
                    if (result == true)
                    {
                        Container?.Refresh();
                    }
                }
                else
                {
                    // With no owner, the window is not minimized or closed together with the main
                    // window.
                    tpl.Owner = null;
                    tpl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    tpl.Show();
                }
            }
            catch (NotImplementedException)
            {               
                if (itemToConfigure is IAPIItem item)
                {
                    BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Configuration", item.DisplayName + " requires no configuration", MessageBoxButton.OK);
                }
                else
                {
                    BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Configuration", "This item requires no configuration", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // Data entries are appended as 'key: value,' pairs. For example, message 'Bad'
                // with Data {Row: 3} becomes 'Bad (Row: 3,)'.
                string exceptiondata = string.Empty;
                string exceptionMsg = ex.Message;
                foreach (var exData in ex.Data.Keys)
                {
                    exceptiondata += $"{exData}: {ex.Data[exData]},";
                }
                if (!string.IsNullOrEmpty(exceptiondata))
                    exceptionMsg = $"{exceptionMsg} ({exceptiondata})";
                BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), exceptionMsg);
            }
        }
        /// <summary>
        /// With ApiCaller, a continuation on the synchronization context captured during Execute
        /// displays the result. Without ApiCaller, the producer runs inline, and a result that is
        /// not an ISystemItem reaches DisplayWindow as null.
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
                            DisplayWindow(objToConfigure);
                        }
                        catch (AggregateException ex)
                        {
                            // Faults from the producer arrive here as an AggregateException from
                            // x.Result, and the inner exception's message is shown.
                            BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), ex.InnerException.Message);
                        }
                        catch (Exception ex)
                        {
                            BpaMessageBox.ShowError(Application.Current.MainWindow?.Title + " - " + ToString(), ex.Message);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    ApiCaller.Process(task);
                }
                else
                {
                    var objToConfigure = _exec.Invoke((T)parameter) as ISystemItem;
                    DisplayWindow(objToConfigure);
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
