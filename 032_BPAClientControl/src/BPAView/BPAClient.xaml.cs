/*
 * The code-behind for the main view, joining its WPF events to the ClientModel. Selecting in the
 * folder tree or the system list first gives the model the selected value, then decides what the
 * items list shows. Focus events tell the model whether commands act on the tree or the list, and
 * every list selection change is copied into the model. Double-clicks and menu clicks hand the
 * selection to actions on _model.Commands. The model also gets back SelectListViewItems, so it can
 * set the list's selection itself.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BPAClientControl.BPAViewModel;
using BPAClientServices;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.Model.Workspace;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;

namespace BPAClientControl
{
    /// <summary>
    /// The main view the host's main window shows: the workspace folder tree and the system
    /// containers (users, variables, formulas, functions, recycle bin), the selected folder's or
    /// container's items, and the commands over the selection.
    /// </summary>
    public partial class BPAClient : UserControl
    {
        /// <summary>
        /// Shared by every handler; the commands, containers and selection state are all reached
        /// through it.
        /// </summary>
        private readonly ClientModel _model;
        /// <summary>
        /// Read only by SystemOptions_Click, which passes it to the system options window.
        /// </summary>
        private readonly IBpaSession _session;

        /// <summary>
        /// DataContext is set before InitializeComponent, so the bindings the XAML creates find the
        /// model at once.
        /// </summary>
        public BPAClient(ClientModel model, IBpaSession session)
        {
            _model = model;
            _session = session;
            DataContext = model;
            InitializeComponent();
            // Lets the model replace the list view's selection later by calling back into this
            // control.
            model.SelectListViewItems = SelectListViewItems;
            // The system list's source is set here in code: the five containers, always in this
            // order.
            SystemList.ItemsSource = new object[] { model.Users, model.Variables, model.Formulas, model.Functions, model.RecycleBin };
        }

        /// <summary>
        /// The list view's live selection, filtered by the recycle-bin handlers.
        /// </summary>
        private IList SelectedItems => ItemsList.SelectedItems;

        /// <summary>
        /// Only a folder changes the items list; choosing anything else in the tree leaves the list
        /// showing what it showed before, while the model still gets the new value.
        /// </summary>
        private void FolderTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _model.SetTreeSelectedValue(e.NewValue);
            if (e.NewValue is FolderViewModel folder)
            {
                ItemsList.ItemsSource = folder.Children.Source;
                // The refresh is started and not awaited, so the tree's selection change is not
                // held up by a server read.
                _ = folder.TryRefreshAsync();
            }
        }

        /// <summary>Shows the container's items, read again from the server.</summary>
        private async void SystemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _model.SetTreeSelectedValue(SystemList.SelectedItem);
            // The recycle bin is awaited and then copied with ToList, so the list shows a snapshot
            // taken after the refresh; other containers bind ChildItems itself after a call that
            // is not awaited.
            if (SystemList.SelectedItem is ContainerRecycleBin recycleBin)
            {
                await recycleBin.Refresh();
                ItemsList.ItemsSource = recycleBin.ChildItems.ToList();
            }
            else if (SystemList.SelectedItem is ISystemContainerItem container)
            {
                container.Refresh();
                ItemsList.ItemsSource = container.ChildItems;
            }
        }

        private void FolderTree_GotFocus(object sender, RoutedEventArgs e)
        {
            // Commands now act on the tree's selected value.
            _model.SetFocusedItemsSource(ClientItemsSource.Tree);
        }

        private void ItemsList_GotFocus(object sender, RoutedEventArgs e)
        {
            // Commands now act on the list's selection, if it is not empty.
            _model.SetFocusedItemsSource(ClientItemsSource.List);
        }

        private void ItemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both model properties receive the same live SelectedItems collection, not a copy.
            _model.SetCurrentlySelectedListViewItems(ItemsList.SelectedItems);
            _model.SetCurrentlySelectedActiveListViewItems(ItemsList.SelectedItems);
        }

        /// <summary>Opens the double-clicked item in its editor.</summary>
        private void ItemsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The type of the first selected item picks the editor; an item of any other type does
            // nothing. A folder is only marked opened, and a user is opened through user.Open(),
            // whose result goes to OpenUser.
            switch (ItemsList.SelectedItem)
            {
                case TaskViewModel task:
                    _model.Commands.OpenTask(task);
                    break;
                case FolderViewModel folder:
                    folder.IsOpened = true;
                    break;
                case SystemUser user:
                    _model.Commands.OpenUser(user.Open());
                    break;
                case SystemVariableItem variable:
                    _model.Commands.OpenVariable(variable);
                    break;
                case SystemFunctionItem function:
                    _model.Commands.OpenFunction(function);
                    break;
                case SystemFormulaItem formula:
                    _model.Commands.OpenFormula(formula);
                    break;
                case ToolModule module:
                    _model.Commands.OpenModule(module);
                    break;
            }
        }

        private void NewUser_Click(object sender, RoutedEventArgs e)
        {
            // The new user's configuration goes straight into the user editor.
            _model.Commands.OpenUser(_model.Commands.CreateUser());
        }

        private void DeleteUser_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is the first item of the selection, so with several users selected only
            // that one is passed.
            if (ItemsList.SelectedItem is SystemUser user)
                _model.Commands.DeleteUser(user);
        }

        private async void Restore_Click(object sender, RoutedEventArgs e)
        {
            // Only recycle-bin tasks are kept; with none selected nothing is called.
            var tasks = SelectedItems.OfType<ContainerRecycleBinTask>().ToList();
            if (tasks.Count > 0)
                await _model.Commands.RestoreAsync(tasks);
        }

        private async void DeletePermanently_Click(object sender, RoutedEventArgs e)
        {
            var tasks = SelectedItems.OfType<ContainerRecycleBinTask>().ToList();
            if (tasks.Count > 0)
                await _model.Commands.DeleteRecycleBinItemsAsync(tasks);
        }

        private async void EmptyRecycleBin_Click(object sender, RoutedEventArgs e)
        {
            // The bin is emptied only after the user confirms, and the handler waits for the empty
            // to finish.
            if (_model.Commands.ConfirmEmptyRecycleBin())
                await _model.RecycleBin.Empty();
        }

        /// <summary>Imports into the selected folder (or as global objects when none is selected).</summary>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected in the tree the model itself is the target; either way it is
            // wrapped in a one-item list because Import takes an IList.
            object target = (object)FolderTree.SelectedItem ?? _model;
            _model.Commands.Import(new ArrayList { target });
        }

        /// <summary>The solution the selected folder belongs to, or null.</summary>
        private ISolutionRootFolder SelectedSolution =>
            ((FolderTree.SelectedItem as FolderViewModel)?.Model.Model as ISolutionFolder)?.SolutionRoot;

        /// <summary>
        /// Shows a modal dialog centred on the window that holds this control, then clears its
        /// DataContext after ShowDialog returns so the closed dialog stops pointing at the model.
        /// </summary>
        private void ShowSolutionDialog(Window dialog, object model)
        {
            dialog.DataContext = model;
            dialog.Owner = Window.GetWindow(this);
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
            dialog.DataContext = null;
        }

        private void SolutionProperties_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the selected folder belongs to a solution.
            var solution = SelectedSolution;
            if (solution != null)
                ShowSolutionDialog(new BPAView.Templates.DialogDataTemplates.SolutionProperties(), solution.Properties);
        }

        private void SolutionParameters_Click(object sender, RoutedEventArgs e)
        {
            var solution = SelectedSolution;
            // The parameters dialog is given the same Properties object as the properties dialog.
            if (solution != null)
                ShowSolutionDialog(new BPAView.Templates.DialogDataTemplates.SolutionParameters(), solution.Properties);
        }

        /// <summary>Asks for the solution's password and unlocks it; a wrong password is said so.</summary>
        private void UnlockSolution_Click(object sender, RoutedEventArgs e)
        {
            var solution = SelectedSolution;
            // Stops unless a solution is selected, is locked, and allows Unlock to be called.
            if (solution == null || !solution.IsLocked || !solution.CanCallUnlock)
                return;
            var dialog = new BPAView.Templates.DialogDataTemplates.SolutionPassword();
            // Execute tries the password and shows a warning titled with the host window's title
            // when Unlock returns false; Close is what closes the dialog.
            var model = new SolutionPassword
            {
                Execute = password =>
                {
                    if (!solution.Unlock(password))
                        BPAClientServices.BpaMessageBoxControl.BpaMessageBox.ShowWarning(Window.GetWindow(this)?.Title, "The password is not correct.");
                },
                Close = () => dialog.Close()
            };
            ShowSolutionDialog(dialog, model);
        }

        private void SystemOptions_Click(object sender, RoutedEventArgs e)
        {
            // The options window gets the session, the window holding this control as owner, and
            // fresh user-operation and message-box helpers.
            SystemOptionsOpener.Show(_session, Window.GetWindow(this), new WindowsUserOperations(), new BpaMessageBoxWrapper());
        }

        private void Licensing_Click(object sender, RoutedEventArgs e)
        {
            _model.Commands.ShowLicensingDialog(_model.SystemConfigClient);
        }

        private void Maintenance_Click(object sender, RoutedEventArgs e)
        {
            _model.Commands.RunMaintenance(_model.SystemConfigClient);
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            _model.Commands.ShowAbout(new AboutModel());
        }

        /// <summary>
        /// Replaces the list's selection with the given items; each change raises the list's
        /// SelectionChanged, so the model's selection is updated again through
        /// ItemsList_SelectionChanged.
        /// </summary>
        private void SelectListViewItems(IList items)
        {
            ItemsList.SelectedItems.Clear();
            foreach (var item in items)
                ItemsList.SelectedItems.Add(item);
        }
    }
}
