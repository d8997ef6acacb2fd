/*
 * Holds the delegates ClientModel fills in and exposes ICommand properties that pass a bound
 * selection to them. Of<T> turns a parameter that is either one object or a list into a list of
 * the requested type, and First<T> takes the first of those. Most can-execute tests just check
 * that this list is not empty. Every read of a Cmd* property builds a new RelayCommand. A delegate
 * must be set before its command runs, since invoking a null delegate throws
 * NullReferenceException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BPAClientControl.Services;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.Model.Workspace;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientControl.BPAViewModel.Components;
using Task = System.Threading.Tasks.Task;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>
    /// The main view's commands. ClientModel sets the actions (dialogs and services); the
    /// Cmd* commands the view binds to hand the current selection to them.
    /// </summary>
    public class ClientModelCommands
    {
        public Func<SystemUserConfig> CreateUser { get; set; }
        public Action RefreshUsers { get; set; }
        public Action<IEnumerable<TaskViewModel>> Copy { get; set; }
        public Action<IEnumerable<TaskViewModel>> Cut { get; set; }
        public Func<ClipboardOperation> GetClipboardOperation { get; set; }
        public ICommand CmdClose { get; set; }
        /// <summary>
        /// Takes a text and the work to run; CmdRecycle uses it with "Deleting...".
        /// </summary>
        public Func<string, Func<Task>, Task> RunAsync { get; set; }
        /// <summary>
        /// CmdRecycle passes the selection list and false.
        /// </summary>
        public Func<IList, bool, bool> ConfirmItemsDelete { get; set; }
        public Func<bool> ConfirmDisableTree { get; set; }
        public Func<bool> ConfirmEnableTree { get; set; }
        public Action ShowCannotRenameNameNotUnique { get; set; }
        public Func<bool> ConfirmEmptyRecycleBin { get; set; }
        public Action<AboutModel> ShowAbout { get; set; }
        public Func<ISystemUser> GetCurrentUser { get; set; }
        public Action<ISystemConfiguration> RunMaintenance { get; set; }
        public Action<ISystemConfiguration> ShowLicensingDialog { get; set; }
        public ICommand CmdOpenExportDialog { get; set; }
        public ICommand CmdToolConfigureGlobal { get; set; }
        public Action<ProcessDesignerModel> OpenTaskOptions { get; set; }
        public Func<bool> IsShiftPressed { get; set; }
        public Action<SystemUser> DeleteUser { get; set; }
        public Action<FolderViewModel> CreateSubFolder { get; set; }
        public Action<FolderViewModel> CreateTask { get; set; }
        public Action<IEnumerable<TaskViewModel>> QueueTasks { get; set; }
        public Action<IEnumerable<TaskViewModel>> EnableTasks { get; set; }
        public Action<IEnumerable<TaskViewModel>> DuplicateTasks { get; set; }
        public Action<IEnumerable<TaskViewModel>> CopyTasks { get; set; }
        public Action<IEnumerable<FolderViewModel>, IEnumerable<TaskViewModel>> Move { get; set; }
        public Action<IEnumerable<ISystemId>> ExportItems { get; set; }
        public Action<IList> Import { get; set; }
        public Action<object> AddShortcut { get; set; }
        public Action<FolderViewModel> BeginRenameFolder { get; set; }
        public Action<TaskViewModel> OpenTask { get; set; }
        public Action<SystemUserConfig> OpenUser { get; set; }
        public Action<SystemVariableItem> OpenVariable { get; set; }
        public Action<SystemFunctionItem> OpenFunction { get; set; }
        public Action<SystemFormulaItem> OpenFormula { get; set; }
        public Action<ToolModule> OpenModule { get; set; }
        public Action<IEnumerable<ServerStatusMonitorStatusInfo>> Terminate { get; set; }
        public Action<TaskViewModel> OpenEventLog { get; set; }
        public Action<FolderViewModel> Paste { get; set; }
        public Action ChangePassword { get; set; }
        public Action<IList> Delete { get; set; }
        public Func<IList, bool> CanDelete { get; set; }
        /// <summary>
        /// Both return a Task so the view's click handlers can await them.
        /// </summary>
        public Func<IEnumerable<ContainerRecycleBinTask>, Task> RestoreAsync { get; set; }
        public Func<IEnumerable<ContainerRecycleBinTask>, Task> DeleteRecycleBinItemsAsync { get; set; }

        /// <summary>
        /// A string is excluded because it is itself an IEnumerable of chars. For a list [folder,
        /// task] and T = TaskViewModel the result is [task]; a single TaskViewModel gives a
        /// one-item array, and null or any other object gives an empty array. ToList copies the
        /// result, so it can be enumerated more than once.
        /// </summary>
        private static IEnumerable<T> Of<T>(object selection)
        {
            if (selection is IEnumerable items && !(selection is string))
                return items.OfType<T>().ToList();
            return selection is T item ? new[] { item } : new T[0];
        }

        /// <summary>
        /// Null when the selection holds no T.
        /// </summary>
        private static T First<T>(object selection) where T : class => Of<T>(selection).FirstOrDefault();

        /// <summary>
        /// The can-execute test runs again on every query, so it follows the current selection.
        /// </summary>
        public ICommand CmdCreateTask => new RelayCommand<object>(s => CreateTask(First<FolderViewModel>(s)), s => First<FolderViewModel>(s) != null);
        public ICommand CmdCreateFolder => new RelayCommand<object>(s => CreateSubFolder(First<FolderViewModel>(s)), s => First<FolderViewModel>(s) != null);
        public ICommand CmdOpenTask => new RelayCommand<object>(s => OpenTask(First<TaskViewModel>(s)), s => First<TaskViewModel>(s) != null);
        public ICommand CmdQueue => new RelayCommand<object>(s => QueueTasks(Of<TaskViewModel>(s)), s => Of<TaskViewModel>(s).Any());
        public ICommand CmdEnable => new RelayCommand<object>(s => EnableTasks(Of<TaskViewModel>(s)), s => Of<TaskViewModel>(s).Any());
        public ICommand CmdCopy => new RelayCommand<object>(s => Copy(Of<TaskViewModel>(s)), s => Of<TaskViewModel>(s).Any());
        public ICommand CmdCut => new RelayCommand<object>(s => Cut(Of<TaskViewModel>(s)), s => Of<TaskViewModel>(s).Any());
        public ICommand CmdCopyToFolder => new RelayCommand<object>(s => CopyTasks(Of<TaskViewModel>(s)), s => Of<TaskViewModel>(s).Any());
        public ICommand CmdDuplicate => new RelayCommand<object>(s => DuplicateTasks(Of<TaskViewModel>(s)), s => Of<TaskViewModel>(s).Any());
        /// <summary>
        /// Folders and tasks are separated from one selection; either kind is enough to run.
        /// </summary>
        public ICommand CmdMove => new RelayCommand<object>(s => Move(Of<FolderViewModel>(s), Of<TaskViewModel>(s)), s => Of<FolderViewModel>(s).Any() || Of<TaskViewModel>(s).Any());
        /// <summary>
        /// Passes the first selected task; no can-execute test is given.
        /// </summary>
        public ICommand CmdEventLog => new RelayCommand<object>(s => OpenEventLog(First<TaskViewModel>(s)));
        /// <summary>
        /// The parameter is ignored.
        /// </summary>
        public ICommand CmdChangePassword => new RelayCommand<object>(_ => ChangePassword());
        /// <summary>
        /// A list goes to Import as it is, any other object is wrapped in a one-item list, and a
        /// null parameter cannot run.
        /// </summary>
        public ICommand CmdImport => new RelayCommand<object>(s => Import(s as IList ?? new ArrayList { s }), s => s != null);
        /// <summary>
        /// Only selected items that implement ISystemId are exported.
        /// </summary>
        public ICommand CmdExport => new RelayCommand<object>(s => ExportItems(Of<ISystemId>(s)), s => Of<ISystemId>(s).Any());

        /// <summary>Pastes the copied or cut tasks into the first selected folder.</summary>
        public ICommand CmdPaste => new RelayCommand<object>(s => Paste(First<FolderViewModel>(s)),
            s => GetClipboardOperation() != ClipboardOperation.None && First<FolderViewModel>(s) != null);

        /// <summary>Sends the selected tasks and folders to the recycle bin, once confirmed.</summary>
        public ICommand CmdRecycle => new RelayCommand<object>(s =>
        {
            // A single selected object is wrapped, so the confirmation and the filters below
            // always get a list.
            var list = s as IList ?? new ArrayList { s };
            // Nothing is recycled unless the user confirms.
            if (!ConfirmItemsDelete(list, false))
                return;
            // The Task RunAsync returns is not awaited, so the command returns once the work is
            // handed over.
            RunAsync("Deleting...", async () =>
            {
                // Tasks are recycled before folders, one at a time, each awaited before the next;
                // if one throws, the rest are not recycled.
                foreach (var task in Of<TaskViewModel>(list))
                    await task.RecycleAsync();
                foreach (var folder in Of<FolderViewModel>(list))
                    await folder.RecycleAsync();
            });
        }, s => Of<TaskViewModel>(s).Any() || Of<FolderViewModel>(s).Any());
    }
}
