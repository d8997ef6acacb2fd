/*
 * Serves as the client's main view model. The constructor pulls the system containers (users,
 * variables, formulas, functions, shortcuts, recycle bin, workspace) from the API factory and
 * fills a ClientModelCommands object with delegates that the view calls. Many commands follow one
 * pattern: create a WPF dialog owned by the main window, bind a model to it, point the model's
 * Close or Execute callback back at the window, and read a captured result after ShowDialog
 * returns. Long operations are wrapped by MakeLoaderTask and run through the shared AsyncTasks
 * runner, so a Loading window stays up while they run. Copy, cut and paste share one
 * ClipboardManager. Copy, move and duplicate each give a service a callback that picks the target
 * folder or returns null to cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using BPAClientControl.BPAView.Templates;
using BPAClientControl.BPAView.Templates.DialogDataTemplates;
using BPAClientControl.BPAViewModel.Components;
using BPAClientControl.BPAViewModel.ImportExport;
using BPAClientControl.Services;
using BPAClientServices;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Exceptions;
using BPAClientServices.Extensions;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.Model.Workspace;
using BPAClientServices.Storage;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using IWTYPESLib;
using Task = System.Threading.Tasks.Task;
using MessageBoxResult = System.Windows.MessageBoxResult;
using ITask = FennoRen.Bpa.BpaApi.ITask;
using User = BPAClientControl.BPAView.Templates.DialogDataTemplates.User;

namespace BPAClientControl.BPAViewModel
{
  public class ClientModel : ISystemItem, ISystemIsBusy, INotifyPropertyChanged, IClientModel
  {
    /// <summary>
    /// Backing field for IsBusy. It changes only through the property setter, so every real change
    /// raises PropertyChanged.
    /// </summary>
    private bool _busy;
    private string _busyStage;
    protected IDsRegistry ClientSettings;
    protected ITaskTerminator TaskTerminator;
    public Action<IList> SelectListViewItems;
    private double _mainListViewActualWidth;
    private double _shortcutBarWidth;
    private bool _shortcutBarExpanded;
    /// <summary>
    /// Holds the task list and the pending operation (copy or cut) that Copy, Cut,
    /// GetClipboardOperation and PasteAsync all read and change.
    /// </summary>
    private readonly ClipboardManager _clipboardManager;
    /// <summary>
    /// Shared runner that every loader-wrapped operation (create, open, duplicate, copy, restore,
    /// delete, paste) is passed through.
    /// </summary>
    private readonly AsyncTasks _asyncTasks;
    /// <summary>
    /// The single event log window currently open, or null. ShowEventLog replaces it, and its
    /// Closed handler resets it to null.
    /// </summary>
    private Window _eventLogWindow;
    private readonly IBpaSession _session;
    private readonly ITaskProcessor _queue;
    protected AgentsValueExtractor AgentsExtractor;
    protected IExportedItemsFactory ExportedItemsFactory;
    protected IImportedItemsValueExtractor ImportedItemsEntriesExtractor;

    public bool IsBusy
    {
      get
      {
        return this._busy;
      }
      set
      {
        // Returns early when the value is unchanged, so bindings only see PropertyChanged for real
        // transitions.
        if (value == this._busy)
          return;
        this._busy = value;
        this.OnPropertyChanged();
      }
    }

    public string BusyStage
    {
      get
      {
        return this._busyStage;
      }
      set
      {
        // Same guard as IsBusy: string inequality decides whether the stage text changed and a
        // notification is raised.
        if (!(this._busyStage != value))
          return;
        this._busyStage = value;
        this.OnPropertyChanged();
      }
    }

    protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
      // Copies the event to a local first, so a handler removed between the null check and the
      // call cannot cause a null invocation.
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged((object) this, new PropertyChangedEventArgs(propertyName));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public ClientModelItems Items { get; }

    public ClientModelCommands Commands { get; }

    public bool IsBpaAuth
    {
      get
      {
        // A missing user counts as not authenticated, so this reads false instead of throwing
        // before a user exists.
        SystemUser currentUser = this.CurrentUser;
        return currentUser != null && currentUser.IsBPAAuth;
      }
    }

    public bool IsWindowsAuth
    {
      get
      {
        SystemUser currentUser = this.CurrentUser;
        return currentUser != null && currentUser.IsWindowsAuth;
      }
    }

    public double MainListViewActualWidth
    {
      get
      {
        return this._mainListViewActualWidth;
      }
      set
      {
        // Unlike the other setters, this one has no equality check, so every assignment raises
        // PropertyChanged even when the width is unchanged.
        this._mainListViewActualWidth = value;
        this.OnPropertyChanged();
      }
    }

    public SystemUser CurrentUser { get; }

    public string CurrentUserName
    {
      get
      {
        // Removes the domain part from the display name for showing to the user. A null user or
        // display name gives null.
        return ClientModel.GetUsernameFromDomainUsername(this.CurrentUser?.DisplayName);
      }
    }

    public string CurrentDomainUserName
    {
      get
      {
        return this.CurrentUser?.DisplayName;
      }
    }

    public bool CheckActionPermission(Guid global)
    {
      // Dereferences CurrentUser directly. The constructor always assigns it from
      // systemUserFactory, so this relies on the factory not returning null.
      return this.CurrentUser.CanAccessProvider(global);
    }

    private static string GetUsernameFromDomainUsername(string domainUserName)
    {
      // Null passes straight through. A name with no backslash is returned unchanged, so "alice"
      // stays "alice".
      if (domainUserName == null)
        return (string) null;
      if (domainUserName.IndexOf('\\') == -1)
        return domainUserName;
      // Takes the second segment after splitting on backslashes. "DOMAIN\alice" gives "alice", and
      // "a\b\c" gives "b", because only index 1 is returned.
      return domainUserName.Split('\\')[1];
    }

    public int SelectedShortcutGroup { get; set; }

    public double ShortcutBarWidth
    {
      get
      {
        return this._shortcutBarWidth;
      }
      set
      {
        if (this._shortcutBarWidth == value)
          return;
        this._shortcutBarWidth = value;
        this.OnPropertyChanged();
      }
    }

    public bool ShortcutBarExpanded
    {
      get
      {
        return this._shortcutBarExpanded;
      }
      set
      {
        if (this._shortcutBarExpanded == value)
          return;
        this._shortcutBarExpanded = value;
        this.OnPropertyChanged();
      }
    }

    /// <summary>
    /// Set once in the constructor. It shows the task repositories dialog on the UI thread and
    /// reports whether the dialog returned true.
    /// </summary>
    public Func<Func<BPAClientServices.Model.TaskRepositories>, bool> SelectTaskRepositories { get; }

    private Func<Task> MakeLoaderTask(string header, Window owner, Func<Task> cb)
    {
      // Wraps an operation so that a Loading window with the given header is shown, owned by the
      // given window, before the operation starts.
      return (Func<Task>) (async () =>
      {
        Loading w = new Loading(header);
        w.Owner = owner;
        // Show is non-modal, so the awaited callback keeps running while the loading window is
        // displayed.
        w.Show();
        try
        {
          await cb();
        }
        finally
        {
          // Done runs in finally, so the loading window is dismissed even when the callback
          // throws. The exception still reaches the caller.
          w.Done();
        }
      });
    }

    public ClientModel(IEventLogEntries eventLogEntries, ApiFactory apiFactory, IDsRegistry clientSettingsStorage, ITaskTerminator taskTerminator, IBpaSession session, ITaskProcessor queue, ContainerTaskFactory containerTaskFactory, SystemConfigurationFactory systemConfigurationFactory, SystemUserFactory systemUserFactory, ToolLicenseInfos toolLicenseInfos)
    {
      // The async runner, the session, the queue, the clipboard and the item state are set before
      // Commands is built, because the command lambdas capture them.
      this._asyncTasks = new AsyncTasks();
      this._session = session;
      this._queue = queue;
      this._clipboardManager = new ClipboardManager();
      this.Items = new ClientModelItems();
      this.Commands = new ClientModelCommands()
      {
        CreateUser = (Func<SystemUserConfig>) (() => this.Users.CreateUser().Open()),
        RefreshUsers = (Action) (() => this.Users.Refresh()),
        Copy = (Action<IEnumerable<TaskViewModel>>) (tasks => this._clipboardManager.Copy(tasks)),
        Cut = (Action<IEnumerable<TaskViewModel>>) (tasks => this._clipboardManager.Cut(tasks)),
        GetClipboardOperation = (Func<ClipboardOperation>) (() => this._clipboardManager.Operation),
        CmdClose = Syncfusion.Windows.Shared.ChromelessWindow.CloseWindow,
        RunAsync = (Func<string, Func<Task>, Task>) (async (header, cb) => await this._asyncTasks.RunAsync(this.MakeLoaderTask(header, Application.Current.MainWindow, cb))),
        ConfirmItemsDelete = (Func<IList, bool, bool>) ((list, permanent) =>
        {
          // Picks the permanent-delete or the recycle wording from the same list. Both helpers
          // return null for a single item that is neither a task nor a folder.
          string message = permanent ? ClientModel.GetDeleteMessage(list) : ClientModel.GetRecycleMessage(list);
          return BpaMessageBox.ShowQuestion("Confirm items to delete", message, MessageBoxButton.YesNo, Application.Current.MainWindow) == MessageBoxResult.Yes;
        }),
        ConfirmDisableTree = (Func<bool>) (() => BpaMessageBox.ShowQuestion("Confirm action", "Selecting this option will affect tasks within any child folders. Do you want to continue?", MessageBoxButton.YesNo) == MessageBoxResult.Yes),
        ConfirmEnableTree = (Func<bool>) (() => BpaMessageBox.ShowQuestion("Confirm action", "Selecting this option will affect tasks within any child folders. Do you want to continue?", MessageBoxButton.YesNo) == MessageBoxResult.Yes),
        ShowCannotRenameNameNotUnique = (Action) (() => BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title ?? "", "Cannot rename item. An item with the name you specified already exists. Specify a different name.", MessageBoxButton.OK)),
        ConfirmEmptyRecycleBin = (Func<bool>) (() => BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title, "Are you sure you want to empty the Recycle Bin?", MessageBoxButton.YesNo) == MessageBoxResult.Yes),
        ShowAbout = (Action<AboutModel>) (model =>
        {
          About aboutWindow = new About();
          aboutWindow.DataContext = model;
          aboutWindow.Owner = Application.Current.MainWindow;
          model.Close = (Action) (() => aboutWindow.Close());
          aboutWindow.ShowDialog();
        }),
        GetCurrentUser = (Func<ISystemUser>) (() => (ISystemUser) this.CurrentUser),
        RunMaintenance = (Action<ISystemConfiguration>) (sysConfig =>
        {
          // Runs in three steps: confirm maintenance, optionally export the event log to CSV, then
          // open the maintenance dialog. Answering anything other than Yes here stops everything.
          if (BpaMessageBox.ShowQuestion(OemService.Instance.ClientName, "Do you wish to run maintenance now?", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            return;
          if (BpaMessageBox.ShowQuestion(OemService.Instance.ClientName, "Would you like to export log before continuing?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
          {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog()
            {
              Filter = "Text (Comma Delimited) (*.csv)|*.csv"
            };
            // Cancelling the save dialog skips the export but still goes on to the maintenance
            // dialog below.
            System.Windows.Forms.DialogResult dialogResult = saveFileDialog.ShowDialog();
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
              // The wait cursor is set through the dispatcher so it takes effect on the UI thread
              // before the blocking wait below.
              Application.Current.Dispatcher?.Invoke((Action) (() => Mouse.OverrideCursor = Cursors.Wait));
              // Clearing TaskLoggingGuid and calling Init before SaveCsv makes the export use
              // entries not limited to a single task.
              eventLogEntries.TaskLoggingGuid = new Guid?();
              eventLogEntries.Init();
              eventLogEntries.SaveCsv(saveFileDialog.FileName);
              // Blocks the calling thread, checking every 500 ms, until the event log entries
              // report they are no longer busy. Only after that is the cursor restored and
              // maintenance shown.
              while (eventLogEntries.IsBusy)
                System.Threading.Thread.Sleep(500);
              Application.Current.Dispatcher?.Invoke((Action) (() => Mouse.OverrideCursor = Cursors.Arrow));
            }
          }
          this.ShowMaintenanceDialog();
        }),
        ShowLicensingDialog = (Action<ISystemConfiguration>) (sysConfig =>
        {
          // Users without the licensing right only see a warning, and no licensing model is
          // created.
          if (!this.CurrentUser.CanOpenLicensing)
          {
            BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title, "Accessing licensing options requires either System or Server administrative privileges.", MessageBoxButton.OK, Application.Current.MainWindow);
          }
          else
          {
            LicensingModel model = new LicensingModel(sysConfig.LicenseKeys);
            ClientModel.EditLicensing(model);
            // The tools are refreshed only when the licensing dialog reports a licence change, so
            // closing it without changes leaves the tool list as it is.
            if (!model.LicenceUpdated)
              return;
            sysConfig.RefreshTools();
          }
        }),
        CmdOpenExportDialog = RelayCmdFactory.CreateConfigurationCommand<object>((Func<object, object>) (module =>
        {
          // Builds the export id list from whatever was selected. A collection gives the API ids
          // of its IAPIItem members, a single IAPIItem gives one id, and anything else leaves
          // idMap null.
          IEnumerable<EntryID> idMap = (IEnumerable<EntryID>) null;
          if (module is IEnumerable items)
            idMap = items.OfType<IAPIItem>().Select<IAPIItem, EntryID>((Func<IAPIItem, EntryID>) (e => e.APIID));
          else if (module is IAPIItem item)
            idMap = (IEnumerable<EntryID>) new EntryID[1]
            {
              item.APIID
            };
          return (object) new ExportObjectsModel(this._session, this.SystemConfigClient, this.ExportedItemsFactory.Create(), idMap, this._queue);
        }), (Predicate<object>) (module => true), true),
        CmdToolConfigureGlobal = RelayCmdFactory.CreateConfigurationCommand<ISystemItem>((Func<ISystemItem, object>) (module => (object) (ToolModule) module), (Predicate<ISystemItem>) (module => module is ToolModule), true),
        OpenTaskOptions = (Action<ProcessDesignerModel>) (model =>
        {
          // Opens the options of the task that is loaded in the designer, and shows them modally
          // over the designer's own window, not the main window.
          IContainerTask thisTask = model.ThisTask;
          BPAClientServices.Model.TaskOptions options = thisTask.OpenTaskOptions();
          ClientModel.EditTaskOptions(options, model.Window);
        }),
        IsShiftPressed = (Func<bool>) (() => Keyboard.Modifiers.HasFlag(ModifierKeys.Shift)),
        DeleteUser = new Action<SystemUser>(this.DeleteUser),
        CreateSubFolder = (Action<FolderViewModel>) (async folder =>
        {
          // The new folder is created first. Then the parent is expanded, so the new folder is
          // visible before it is put into edit mode and selected in the list.
          FolderViewModel newFolder = await folder.CreateSubfolderAsync();
          folder.IsOpened = true;
          newFolder.IsEditable = true;
          this.SelectListViewItems?.Invoke((IList) new FolderViewModel[1]
          {
            newFolder
          });
          // Moves keyboard focus to the list view, where the new folder was just selected.
          this.Items.FocusedItemsSource = ClientItemsSource.List;
        }),
        CreateTask = (Action<FolderViewModel>) (async folder => await this._asyncTasks.RunAsync(this.MakeLoaderTask("Creating Task...", (Window) Application.Current.MainWindow, (Func<Task>) (async () =>
        {
          // The task is created in the folder before the designer opens. Loading and showing the
          // designer happen inside the loader, so the Loading window covers both.
          TaskViewModel task = await folder.NewTaskAsync();
          folder.IsOpened = true;
          // Captured by the save callback below. It makes the first save add the task to the
          // folder and select it, while later saves only reload it.
          bool isNew = true;
          ContainerTask containerTask = containerTaskFactory(isNew, task.Model.Model, (Func<string>) (() => folder.Name), (Action) (async () =>
          {
            // Each save reloads the task model. On the first save isNew flips to false, the task
            // is added to the folder and becomes the list selection. A second save stops after the
            // reload.
            await task.ReloadAsync();
            if (!isNew)
              return;
            isNew = false;
            await folder.AddTaskAsync(task);
            this.SelectListViewItems?.Invoke((IList) new TaskViewModel[1]
            {
              task
            });
            this.Items.FocusedItemsSource = ClientItemsSource.List;
          }));
          // The container must be loaded before ShowTaskDesigner, because Configure and the
          // designer model work on the loaded task.
          await containerTask.LoadTaskAsync();
          this.ShowTaskDesigner(containerTask);
        })))),
        QueueTasks = (Action<IEnumerable<TaskViewModel>>) (tasks =>
        {
          // Every task is queued, disabled ones included. The error is raised only after the loop,
          // so one disabled task does not stop the others from being queued.
          bool error = false;
          foreach (TaskViewModel task in tasks)
          {
            if (task.IsDisabled)
              error = true;
            task.Queue();
          }
          if (error)
            throw new UIValidationException("One or more tasks cannot be queued because they are disabled. Refer to the Event Log for details.");
        }),
        EnableTasks = (Action<IEnumerable<TaskViewModel>>) (async tasks =>
        {
          // Enables tasks one at a time, waiting for each before starting the next.
          foreach (TaskViewModel task in tasks)
            await task.EnableAsync();
        }),
        DuplicateTasks = (Action<IEnumerable<TaskViewModel>>) (async tasks => await this._asyncTasks.RunAsync(this.MakeLoaderTask("Duplicating...", (Window) Application.Current.MainWindow, (Func<Task>) (async () => await new DuplicateToFolderService(new Func<IReadOnlyList<TaskViewModel>, FolderViewModel>(tasksList => this.AskCopyTasks(tasksList) ? tasksList[0].Folder : (FolderViewModel) null)).Execute(tasks.Where(new Func<TaskViewModel, bool>(this.HandleTaskLockState))))))),
        CopyTasks = new Action<IEnumerable<TaskViewModel>>(this.CopyToFolder),
        Move = (Action<IEnumerable<FolderViewModel>, IEnumerable<TaskViewModel>>) (async (folders, tasks) => await this.MoveToFolderAsync(folders, tasks)),
        ExportItems = (Action<IEnumerable<ISystemId>>) (list =>
        {
          // Export from the list view goes through the same ExportObjectsModel as
          // CmdOpenExportDialog, but is shown through ShowConfigurationModal.
          IEnumerable<EntryID> ids = list.Select<ISystemId, EntryID>((Func<ISystemId, EntryID>) (e => e.APIID));
          ExportObjectsModel model = new ExportObjectsModel(this._session, this.SystemConfigClient, this.ExportedItemsFactory.Create(), ids, this._queue);
          this.ShowConfigurationModal((IConfigurationItem) model);
        }),
        Import = new Action<IList>(this.Import),
        AddShortcut = (Action<object>) (item =>
        {
          // ClientModel itself is passed when the system node is chosen. Swapping it for
          // SystemRoot stops the model itself from being matched by the ISystemItem branch below.
          if (item == this)
            item = (object) this.SystemRoot;
          // The order of the type tests matters: tasks and folders are checked before the general
          // ISystemItem case, and the recycle bin last. An item that matches none of them adds no
          // shortcut.
          if (item is TaskViewModel task)
          {
            this.Shortcuts.AddTaskShortcut(task.Model.Model);
          }
          else
          {
            if (item is FolderViewModel folder)
            {
              this.Shortcuts.AddFolderShortcut(folder.Model.Model);
              return;
            }
            if (item is ISystemItem module)
            {
              this.Shortcuts.AddSystemItemShortcut(module);
              return;
            }
            if (!(item is ContainerRecycleBin recycleBin))
              return;
            this.Shortcuts.AddRecycleBinShortcut(recycleBin);
          }
        }),
        BeginRenameFolder = (Action<FolderViewModel>) (folder =>
        {
          // Renaming turns on the editing flag that belongs to the view currently showing the
          // folder: the tree view flag or the list flag.
          if (this.Items.CurrentItemsSource == ClientModelItems.ItemsSource.TreeView)
            folder.IsTreeEditable = true;
          else
            folder.IsEditable = true;
        }),
        OpenTask = (Action<TaskViewModel>) (async task => await this._asyncTasks.TryRunAsync(this.MakeLoaderTask("Loading Task...", (Window) Application.Current.MainWindow, (Func<Task>) (async () =>
        {
          // Opens an existing task, so isNew is false. Each save only reloads the task model and
          // does not add it to a folder again.
          ContainerTask containerTask = containerTaskFactory(false, task.Model.Model, (Func<string>) (() => task.Folder.Name), (Action) (async () => await task.ReloadAsync()));
          await containerTask.LoadTaskAsync();
          this.ShowTaskDesigner(containerTask);
          await System.Threading.Tasks.Task.CompletedTask;
        })))),
        OpenUser = (Action<SystemUserConfig>) (user =>
        {
          // The user list is refreshed only when the user dialog reports a save.
          if (!ClientModel.EditUser(user))
            return;
          this.Users.Refresh();
        }),
        OpenVariable = (Action<SystemVariableItem>) (variable => this.Variables.CmdConfigure.Execute((object) variable)),
        OpenFunction = (Action<SystemFunctionItem>) (function => this.Functions.CmdConfigure.Execute((object) function)),
        OpenFormula = (Action<SystemFormulaItem>) (formula => this.Formulas.CmdConfigure.Execute((object) formula)),
        OpenModule = (Action<ToolModule>) (module => module.Configure()),
        Terminate = (Action<IEnumerable<ServerStatusMonitorStatusInfo>>) (infos => ClientModel.TerminateTask(infos, (Action<ServerStatusMonitorStatusInfo>) (info => this.TaskTerminator.TerminateTask(info)))),
        OpenEventLog = (Action<TaskViewModel>) (task =>
        {
          // A null task passes a null model, which the event log model receives as is.
          EventLogModel model = new EventLogModel(eventLogEntries, task?.Model.Model);
          this.ShowEventLog(model);
        }),
        Paste = (Action<FolderViewModel>) (async folder => await this.PasteAsync(folder)),
        ChangePassword = (Action) (() =>
        {
          // Refreshes the user's container only when the password dialog reported a save.
          IChangePasswordModel model = this.CurrentUser.OpenChangePassword();
          if (!ClientModel.ChangePassword(model))
            return;
          this.CurrentUser.Container?.Refresh();
        }),
        Delete = (Action<IList>) (list =>
        {
          // Routes the delete to the container that owns the first item's type. The formula test
          // excludes function items so they reach the Functions branch. Lists whose first item
          // matches none of the types do nothing.
          object item = list[0];
          if (!(item is SystemVariableItem) || this.Variables == null)
          {
            if (item is SystemFormulaItem && !(item is SystemFunctionItem) && this.Formulas != null)
            {
              this.Formulas.CmdDeleteItems.Execute((object) list);
              return;
            }
            if (!(item is SystemFunctionItem) || this.Functions == null)
              return;
            this.Functions.CmdDeleteItems.Execute((object) list);
          }
          else
            this.Variables.CmdDeleteItems.Execute((object) list);
        }),
        CanDelete = new Func<IList, bool>(this.CanPerformDelete),
        RestoreAsync = (Func<IEnumerable<ContainerRecycleBinTask>, Task>) (async tasks =>
        {
          // The list is taken once, because it is used for the wording, the count and the restore
          // loop.
          List<ContainerRecycleBinTask> tasksList = tasks.ToList<ContainerRecycleBinTask>();
          BPAView.Templates.DialogDataTemplates.RestoreToFolder window = new BPAView.Templates.DialogDataTemplates.RestoreToFolder();
          window.Owner = Application.Current.MainWindow;
          string itemsName = tasksList.Count == 1 ? "task" : "tasks";
          // Stays null unless the dialog's Execute callback runs. Closing the dialog without
          // choosing a folder therefore restores nothing.
          FolderViewModel target = (FolderViewModel) null;
          // The folder picker offers only the workspace as its root.
          BPAClientServices.Model.RestoreToFolder model = new BPAClientServices.Model.RestoreToFolder(itemsName, (Func<IEnumerable<FolderViewModel>>) (() => (IEnumerable<FolderViewModel>) new FolderViewModel[1]
          {
            this.Workspace
          }))
          {
            Execute = (Action<FolderViewModel>) (folder => target = folder),
            Close = (Action) (() => window.Close())
          };
          window.DataContext = model;
          window.ShowDialog();
          // Nothing is restored unless a target folder was chosen.
          if (target != null)
            await this._asyncTasks.RunAsync(this.MakeLoaderTask("Restoring...", (Window) Application.Current.MainWindow, (Func<Task>) (async () =>
            {
              // Tasks are restored and removed from the recycle bin one by one. If one restore
              // throws, that task and all later ones stay in the bin.
              foreach (ContainerRecycleBinTask task in tasksList)
              {
                await task.RestoreAsync(target);
                this.RecycleBin.ChildItems.Remove(task);
              }
            })));
        }),
        DeleteRecycleBinItemsAsync = (Func<IEnumerable<ContainerRecycleBinTask>, Task>) (async items =>
        {
          List<ContainerRecycleBinTask> tasksList = items.ToList<ContainerRecycleBinTask>();
          // One task is named in the question. Several tasks are counted instead, for example
          // "these 3 tasks".
          string question = tasksList.Count == 1 ? "Are you sure you want to permanently delete '" + tasksList[0].DisplayName + "'?" : string.Format("Are you sure you want to permanently delete these {0} tasks?", (object) tasksList.Count);
          // Only an explicit No cancels. Any other result goes on to delete.
          if (BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title, question, MessageBoxButton.YesNo) == MessageBoxResult.No)
            return;
          await this._asyncTasks.RunAsync(this.MakeLoaderTask("Deleting...", (Window) Application.Current.MainWindow, (Func<Task>) (async () => await this.DeleteRecycleBinTasksAsync((IList<ContainerRecycleBinTask>) tasksList))));
        })
      };
      this.SelectTaskRepositories = (Func<Func<BPAClientServices.Model.TaskRepositories>, bool>) (getTaskRepositories =>
      {
        bool result = false;
        // Invoke runs the dialog synchronously on the UI thread, so this can be called from a
        // background thread, and result is already set when Invoke returns.
        Application.Current.Dispatcher.Invoke((Action) (() =>
        {
          BPAView.Templates.DialogDataTemplates.TaskRepositories window = new BPAView.Templates.DialogDataTemplates.TaskRepositories()
          {
            Owner = Application.Current.MainWindow
          };
          BPAClientServices.Model.TaskRepositories taskRepositories = getTaskRepositories();
          taskRepositories.CmdClose = (ICommand) new RelayCommand<object>((Action<object>) (_ => window.Close()));
          window.DataContext = taskRepositories;
          // A null dialog result counts as false.
          result = window.ShowDialog().GetValueOrDefault();
          // Clearing DataContext after the dialog closes removes the window's binding to the
          // repositories object.
          window.DataContext = (object) null;
        }));
        return result;
      });
      this.TaskTerminator = taskTerminator;
      this.ClientSettings = clientSettingsStorage;
      // These assignments come after the Commands initializer. This still works because the
      // lambdas only read these properties when they are invoked.
      this.AgentsExtractor = apiFactory.GetAgents();
      this.Users = apiFactory.GetUsers();
      // The current user is wrapped from the session user with no parent container. Its flag
      // argument is false.
      this.CurrentUser = systemUserFactory(false, this._session.CurrentUser, (ISystemContainerItem) null);
      this.Formulas = apiFactory.GetFormulas();
      this.Functions = apiFactory.GetFunctions();
      this.Variables = apiFactory.GetVariables();
      this.Shortcuts = apiFactory.GetShortcuts();
      this.ExportedItemsFactory = apiFactory.GetExportedItemsFactory();
      this.ImportedItemsEntriesExtractor = apiFactory.GetImportedItems();
      this.SystemConfigClient = systemConfigurationFactory();
      this.ServerStatus = AuthService.ServerStatus;
      // RecycleBin has to be assigned before Workspace, because the workspace receives
      // RecycleBin.Recycle as its callback for recycling tasks.
      this.RecycleBin = apiFactory.GetRecycleBin();
      this.Workspace = apiFactory.GetWorkspace(new Action<IEnumerable<ITask>>(this.RecycleBin.Recycle));
    }

    private void Import(IList list)
    {
      // Only the first selected object decides the import target. A folder gives the API folder
      // that receives the import; anything else leaves apiFolder null.
      object firstListObject = list[0];
      FolderViewModel folder = firstListObject as FolderViewModel;
      IRegularFolder apiFolder = folder?.Model.Model as IRegularFolder;
      ImportObjectsModel model = new ImportObjectsModel(this.ImportedItemsEntriesExtractor, apiFolder);
      // The refresh runs after the import finishes, on the UI thread. A folder target is
      // refreshed, and a functions, variables or formulas container is refreshed when it was the
      // first object.
      model.ImportFinished += (EventHandler) ((sender, args) =>
      {
        if (apiFolder != null && firstListObject is FolderViewModel)
          Application.Current.Dispatcher?.Invoke((Action) (() => folder.TryRefreshAsync()));
        if (firstListObject is ContainerFunctions containerFunctions)
        {
          Application.Current.Dispatcher?.Invoke((Action) (() => containerFunctions.Refresh()));
        }
        else
        {
          if (!(firstListObject is ContainerVariables containerVariables))
          {
            if (!(firstListObject is ContainerFormulas containerFormulas))
              return;
            Application.Current.Dispatcher?.Invoke((Action) (() => containerFormulas.Refresh()));
            return;
          }
          Application.Current.Dispatcher?.Invoke((Action) (() => containerVariables.Refresh()));
        }
      });
      model.Import();
    }

    private void ShowConfigurationModal(IConfigurationItem configuration)
    {
      try
      {
        // A configuration that throws NotSupportedException from Configure is still shown. The
        // exception is ignored and the dialog opens anyway.
        configuration.Configure();
      }
      catch (NotSupportedException ex)
      {
      }
      // The argument given to DialogTemplate here is true, while ShowEventLog passes false for its
      // non-modal window.
      DialogTemplate modalWindow = new DialogTemplate(true);
      modalWindow.Owner = Application.Current.MainWindow;
      modalWindow.DataContext = (object) configuration;
      modalWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      ((Window) modalWindow).ShowDialog();
    }

    internal bool CanPaste
    {
      get
      {
        // Asks the paste command whether it can run on the current selection, so the result
        // follows the command's own rule.
        return this.Commands.CmdPaste.CanExecute((object) this.Items.CurrentlySelectedItems);
      }
    }

    internal void Paste()
    {
      this.Commands.CmdPaste.Execute((object) this.Items.CurrentlySelectedItems);
    }

    internal void SetCurrentlySelectedListViewItems(IList selectedItems)
    {
      this.Items.CurrentlySelectedListViewItems = selectedItems;
    }

    internal void SetCurrentlySelectedActiveListViewItems(IList selectedItems)
    {
      this.Items.CurrentlySelectedActiveListViewItems = selectedItems;
    }

    private void ShowTaskDesigner(ContainerTask task)
    {
      // When Configure returns false, the designer is not opened.
      if (!task.Configure())
        return;
      ProcessEditor window = new ProcessEditor();
      // The user list is read lazily through a delegate, so the designer sees users as they are
      // when it asks, not as they were when it opened.
      ProcessDesignerModel model = new ProcessDesignerModel((Func<IEnumerable<SystemUser>>) (() => this.Users?.GetChildItems().Cast<SystemUser>()), task, this, this._queue)
      {
        ShowSaveError = (Action<Exception>) (ex => BpaMessageBox.Show(Application.Current.MainWindow?.Title, ex.Message, MessageBoxButton.OK, MessageBoxImage.Exclamation, (Window) window)),
        Minimize = (Action) (() => SystemCommands.MinimizeWindow((Window) window)),
        Maximize = (Action) (() => SystemCommands.MaximizeWindow((Window) window)),
        Restore = (Action) (() => SystemCommands.RestoreWindow((Window) window)),
        Close = (Action) (() => SystemCommands.CloseWindow((Window) window))
      };
      // Assigned after construction because the prompt text reads model.TitleDisplayName, which
      // needs the model to exist.
      model.AskSaveChanges = (Func<MessageBoxResult>) (() => BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title + " - Data changed. Do you want to save changes?", model.TitleDisplayName + " has changed. Do you want to save changes?", MessageBoxButton.YesNoCancel, (Window) window));
      // Tells the model when the window closes, however the close was triggered.
      window.Closed += (EventHandler) ((sender, args) => model.Closed());
      window.DataContext = (object) model;
      window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      // Show is non-modal, so several designers can be open next to the main window.
      window.Show();
    }

    private void ShowEventLog(EventLogModel model)
    {
      // At most one event log window exists. An open one is closed and replaced by a new window
      // for the new model.
      this._eventLogWindow?.Close();
      this._eventLogWindow = (Window) null;
      this._eventLogWindow = (Window) new DialogTemplate(false)
      {
        DataContext = (object) model,
        WindowStartupLocation = WindowStartupLocation.CenterScreen
      };
      model.Window = this._eventLogWindow;
      // The field is reset when the window closes, so the next call does not close an
      // already-closed window.
      this._eventLogWindow.Closed += (EventHandler) ((sender, args) => this._eventLogWindow = (Window) null);
      this._eventLogWindow.Show();
    }

    private async Task DeleteRecycleBinTasksAsync(IList<ContainerRecycleBinTask> tasks)
    {
      // Deletes in order and removes each task from the recycle bin only after its delete
      // succeeds. A failure leaves that task and the remaining ones in the bin.
      foreach (ContainerRecycleBinTask task in (IEnumerable<ContainerRecycleBinTask>) tasks)
      {
        await task.DeleteAsync();
        this.RecycleBin.ChildItems.Remove(task);
      }
    }

    private async Task MoveToFolderAsync(IEnumerable<FolderViewModel> folders, IEnumerable<TaskViewModel> tasks)
    {
      // The move service calls SelectFolderToMove to get the destination. A null destination from
      // the dialog means no move.
      MoveToFolderService service = new MoveToFolderService(new Func<IReadOnlyList<FolderViewModel>, IReadOnlyList<TaskViewModel>, FolderViewModel>(this.SelectFolderToMove));
      await service.Execute(folders, tasks);
    }

    private FolderViewModel SelectFolderToMove(IReadOnlyList<FolderViewModel> folders, IReadOnlyList<TaskViewModel> tasks)
    {
      BPAView.Templates.DialogDataTemplates.MoveToFolder window = new BPAView.Templates.DialogDataTemplates.MoveToFolder();
      FolderViewModel selected = (FolderViewModel) null;
      // The dialog tree starts at the workspace. Choosing a node runs the callback below, which
      // decides whether the dialog keeps that folder.
      BPAClientServices.Model.MoveToFolder model = new BPAClientServices.Model.MoveToFolder(ClientModel.MakeMoveCopySourceName(folders.Count, tasks.Count), (Func<IEnumerable<IMoveToFolderItem>>) (() => (IEnumerable<IMoveToFolderItem>) new ClientModel.FolderViewModelMoveToFolderItem[1]
      {
        new ClientModel.FolderViewModelMoveToFolderItem(this.Workspace, (Func<FolderViewModel, bool>) (target =>
        {
          // This check runs before the confirmation prompt for the chosen target.
          MoveToFolderService.ItemsPreventingMove((IEnumerable<FolderViewModel>) folders, target, (IEnumerable<TaskViewModel>) tasks);
          bool confirmed = ClientModel.AskMoveToFolder(target, folders, tasks);
          // The target is recorded only when confirmed. If the dialog closes without a confirmed
          // choice, null is returned.
          if (confirmed)
            selected = target;
          return confirmed;
        }))
      }))
      {
        Close = (Action) (() => window.Close())
      };
      window.DataContext = model;
      window.Owner = Application.Current.MainWindow;
      window.ShowDialog();
      window.DataContext = (object) null;
      return selected;
    }

    private void CopyToFolder(IEnumerable<TaskViewModel> tasks)
    {
      List<TaskViewModel> tasksList = tasks.ToList<TaskViewModel>();
      BPAView.Templates.DialogDataTemplates.CopyToFolder copyToFolder = new BPAView.Templates.DialogDataTemplates.CopyToFolder();
      // The copy itself runs inside the dialog's select callback, with the Loading window owned by
      // the copy dialog instead of the main window.
      copyToFolder.DataContext = (object) new BPAClientServices.Model.CopyToFolder(ClientModel.MakeMoveCopySourceName(0, tasksList.Count), (Func<IEnumerable<ICopyToFolderItem>>) (() => (IEnumerable<ICopyToFolderItem>) new ClientModel.FolderViewModelCopyToFolderItem[1]
      {
        new ClientModel.FolderViewModelCopyToFolderItem(this.Workspace, (Func<FolderViewModel, Task>) (async folder => await this._asyncTasks.RunAsync(this.MakeLoaderTask("Copying...", (Window) copyToFolder, (Func<Task>) (async () => await this.CopyTasksAsync(folder, (IEnumerable<TaskViewModel>) tasksList))))))
      }))
      {
        Close = (Action) (() => copyToFolder.Close())
      };
      copyToFolder.Owner = Application.Current.MainWindow;
      copyToFolder.ShowDialog();
      // Clearing DataContext after the modal closes removes the dialog's binding to the copy
      // model.
      copyToFolder.DataContext = (object) null;
    }

    /// <summary>
    /// Builds the noun phrase for the move and copy dialogs. (0,3) gives "selected tasks", (2,1)
    /// gives "selected task and folders", and (0,0) gives "selected " with nothing after it.
    /// </summary>
    private static string MakeMoveCopySourceName(int folders, int tasks)
    {
      List<string> kinds = new List<string>();
      if (tasks == 1)
        kinds.Add("task");
      else if (tasks > 1)
        kinds.Add("tasks");
      if (folders == 1)
        kinds.Add("folder");
      else if (folders > 1)
        kinds.Add("folders");
      return "selected " + string.Join(" and ", (IEnumerable<string>) kinds);
    }

    private static string GetRecycleMessage(IList list)
    {
      // A single item is named. A single item that is neither a task nor a folder gives null.
      if (list.Count == 1)
      {
        object item = list[0];
        switch (item)
        {
          case TaskViewModel _:
            return "Do you want to move task '" + ((TaskViewModel) item).Name + "' to the Recycle Bin?";
          case FolderViewModel _:
            return "Do you want to delete folder '" + ((FolderViewModel) item).Name + "' and move all tasks to the Recycle Bin?";
          default:
            return (string) null;
        }
      }
      if (list.AreAllItemsOfType<TaskViewModel>())
        return string.Format("Do you want to move the {0} selected tasks to the Recycle Bin?", (object) list.Count);
      // A mixed list counts only tasks and folders. For example 2 folders and 3 tasks reads
      // "delete the 2 selected folders and move the 3 selected tasks". An all-folder list was
      // already handled by its own wording.
      int taskCount = list.Cast<object>().Count<object>((Func<object, bool>) (i => i is TaskViewModel));
      int folderCount = list.Cast<object>().Count<object>((Func<object, bool>) (i => i is FolderViewModel));
      return list.AreAllItemsOfType<FolderViewModel>() ? string.Format("Do you want to delete the {0} selected folders and move all tasks to the Recycle Bin?", (object) list.Count) : string.Format("Do you want to delete the {0} selected folders and move the {1} selected tasks to the Recycle Bin?", (object) folderCount, (object) taskCount);
    }

    private static string GetDeleteMessage(IList list)
    {
      if (list.Count == 1)
      {
        object item = list[0];
        switch (item)
        {
          case TaskViewModel _:
            return "Do you want to permanently delete the selected task '" + ((TaskViewModel) item).Name + "'?";
          case FolderViewModel _:
            return "Do you want to permanently delete the selected folder '" + ((FolderViewModel) item).Name + "' and its contents?";
          default:
            return (string) null;
        }
      }
      // Multi-item wording uses the total list count. A mixed list of 5 items reads "the 5
      // selected tasks and folders".
      if (list.AreAllItemsOfType<TaskViewModel>())
        return string.Format("Do you want to permanently delete the {0} selected tasks?", (object) list.Count);
      return list.AreAllItemsOfType<FolderViewModel>() ? string.Format("Do you want to permanently delete the {0} selected folders?", (object) list.Count) : string.Format("Do you want to permanently delete the {0} selected tasks and folders?", (object) list.Count);
    }

    private bool CanPerformDelete(IList items)
    {
      // A null or empty selection cannot be deleted.
      if (items == null || !items.Cast<object>().Any<object>())
        return false;
      // As in the Delete command, only the first item picks the owning container. Formula items
      // that are also function items are left to the Functions branch.
      object firstItem = items[0];
      if (firstItem is SystemVariableItem && this.Variables != null)
        return this.Variables.CmdDeleteItems.CanExecute((object) items);
      if (firstItem is SystemFormulaItem && !(firstItem is SystemFunctionItem) && this.Formulas != null)
        return this.Formulas.CmdDeleteItems.CanExecute((object) items);
      return firstItem is SystemFunctionItem && this.Functions != null && this.Functions.CmdDeleteItems.CanExecute((object) items);
    }

    private static void TerminateTask(IEnumerable<ServerStatusMonitorStatusInfo> infos, Action<ServerStatusMonitorStatusInfo> act)
    {
      // Iterates over a snapshot, so the termination action can change the source collection
      // without disturbing the loop.
      foreach (ServerStatusMonitorStatusInfo status in infos.ToList<ServerStatusMonitorStatusInfo>())
        act(status);
    }

    public ISystemContainerItem Agents
    {
      get
      {
        // Null when no agents extractor was obtained.
        return (ISystemContainerItem) this.AgentsExtractor?.SystemItem;
      }
    }

    internal void SetFocusedItemsSource(ClientItemsSource source)
    {
      this.Items.FocusedItemsSource = source;
    }

    public ContainerSystemUsers Users { get; }

    public ContainerGlobalVariables Variables { get; }

    public ContainerGlobalFormulas Formulas { get; }

    public ContainerGlobalFunctions Functions { get; }

    public ContainerShortcuts Shortcuts { get; }

    public ContainerRecycleBin RecycleBin { get; }

    public ServerStatusMonitor ServerStatus { get; }

    public FolderViewModel Workspace { get; }

    public ISystemConfiguration SystemConfigClient { get; }

    public SystemContainerItem SystemRoot
    {
      get
      {
        // A new root item is built on every read, so callers never share one instance.
        return new SystemContainerItem("System", (IList<ISystemItem>) new List<ISystemItem>(), EntryType.ETGUID_FOLDER, 1, 1U, 3);
      }
    }

    internal void SetTreeSelectedValue(object value)
    {
      this.Items.TreeSelectedValue = value;
    }

    private void ShowMaintenanceDialog()
    {
      BPAView.Templates.DialogDataTemplates.Maintenance dialog = new BPAView.Templates.DialogDataTemplates.Maintenance();
      dialog.Owner = Application.Current.MainWindow;
      dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      // The dialog edits the maintenance part of the client's system configuration.
      MaintenanceModel dataContext = new MaintenanceModel(this.SystemConfigClient.Maintenance);
      dataContext.Close = (Action) (() => dialog.Close());
      dialog.DataContext = (object) dataContext;
      dialog.ShowDialog();
    }

    private static void EditTaskOptions(BPAClientServices.Model.TaskOptions options, Window parentWindow)
    {
      BPAView.Templates.DialogDataTemplates.TaskOptions taskOptions = new BPAView.Templates.DialogDataTemplates.TaskOptions();
      // Gives the options dialog the Windows user picker used by the user dialog as well.
      options.BrowseWindowsUser = new Func<WindowsUser>(ADSObjectPicker.GetWinUser);
      options.Close = (Action) (() => taskOptions.Close());
      taskOptions.DataContext = (object) options;
      taskOptions.Owner = parentWindow;
      taskOptions.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      taskOptions.ShowDialog();
      // The DataContext is cleared after the modal closes so the window no longer binds to the
      // options object.
      taskOptions.DataContext = (object) null;
    }

    private static void EditLicensing(LicensingModel model)
    {
      BPAView.Templates.DialogDataTemplates.Licensing licensingWindow = new BPAView.Templates.DialogDataTemplates.Licensing();
      model.Close = (Action) (() => licensingWindow.Close());
      // The caption is added to the main window title only when it is non-empty. An empty caption
      // leaves just the title, without a trailing dash.
      model.ShowMessage = (Func<string, string, MessageBoxImage, MessageBoxResult>) ((text, caption, image) => BpaMessageBox.Show(Application.Current.MainWindow?.Title + (!string.IsNullOrEmpty(caption) ? " - " + caption : ""), text, MessageBoxButton.OK, image));
      licensingWindow.DataContext = (object) model;
      licensingWindow.Owner = Application.Current.MainWindow;
      licensingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      licensingWindow.ShowDialog();
      licensingWindow.DataContext = (object) null;
    }

    private static bool EditUser(SystemUserConfig model)
    {
      // Becomes true only through the model's OnSaved event while the dialog is open. That result
      // is what triggers the user list refresh in OpenUser.
      bool saved = false;
      User userWindow = new User();
      model.OnSaved += (EventHandler) ((sender, args) => saved = true);
      model.Close = (Action) (() => userWindow.Close());
      model.ShowMessage = (Func<string, string, MessageBoxImage, MessageBoxResult>) ((text, caption, image) => BpaMessageBox.Show(Application.Current.MainWindow?.Title + " - " + caption, text, MessageBoxButton.OK, image));
      // Shows the COM configuration UI for a role. The call reports success when the returned
      // state is non-zero. An exception from ConfigUIEx is swallowed, state stays 0, and false is
      // returned.
      model.ShowUserConfig = (Func<IAPUserConfig2, int, bool>) ((config, role) =>
      {
        int state = 0;
        try
        {
          config.ConfigUIEx(out state, (uint) role);
        }
        catch (Exception ex)
        {
        }
        return state != 0;
      });
      model.BrowseWindowsUser = new Func<WindowsUser>(ADSObjectPicker.GetWinUser);
      // Opens the allowed script objects editor as a modal child of the user window, built from
      // the model's allowed list and its source of available script objects.
      model.AddScriptObjectClick += (EventHandler) ((sender, args) =>
      {
        BPAView.Templates.DialogDataTemplates.COMObjects comWindow = new BPAView.Templates.DialogDataTemplates.COMObjects();
        SystemUserCOMObjects comObjectsModel = new SystemUserCOMObjects(model.AllowedScriptObjects, new Func<IEnumerable<ScriptObject>>(model.GetScriptObjects));
        comObjectsModel.CmdClose = (ICommand) new RelayCommand<object>((Action<object>) (_ => comWindow.Close()));
        comWindow.DataContext = (object) comObjectsModel;
        comWindow.Owner = (Window) userWindow;
        comWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        comWindow.ShowDialog();
        comWindow.DataContext = (object) null;
      });
      model.OnCancelChanged = (Func<OnChangedCancelResult>) (() =>
      {
        // Maps the three-button answer: Yes saves, No discards, and any other result, closing the
        // box included, cancels.
        switch (BpaMessageBox.ShowInformation(Application.Current.MainWindow?.Title + " - Data changed. Do you want to save changes?", string.IsNullOrWhiteSpace(model.DisplayName) ? "User has changed. Do you want to save changes?" : "User '" + model.DisplayName + "' has changed. Do you want to save changes?", MessageBoxButton.YesNoCancel, (Window) userWindow))
        {
          case MessageBoxResult.Yes:
            return OnChangedCancelResult.Save;
          case MessageBoxResult.No:
            return OnChangedCancelResult.DontSave;
          default:
            return OnChangedCancelResult.Cancel;
        }
      });
      userWindow.DataContext = (object) model;
      // DataContext is cleared both in the Closed handler and after ShowDialog returns. Either one
      // is enough to release the model.
      userWindow.Closed += (EventHandler) ((sender, args) => userWindow.DataContext = (object) null);
      userWindow.Owner = Application.Current.MainWindow;
      userWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      userWindow.ShowDialog();
      userWindow.DataContext = (object) null;
      return saved;
    }

    private void DeleteUser(SystemUser user)
    {
      // Checked in order: the default administrator is refused first, then a user who is logged
      // in, and only then is confirmation asked.
      if (user.IsDefaultAdmin)
        throw new UIValidationException("The default administrator account cannot be deleted", "Delete User");
      // The logged-in cache is refreshed right before it is read, so the check uses the current
      // state, not an older cached value.
      user.RefreshIsLoggedInCache();
      if (user.IsLoggedInCache)
        throw new UIValidationException("Cannot delete user '" + user.DisplayName + "' as this account is currently logged in.", "Delete User");
      if (BpaMessageBox.ShowQuestion("Confirm user delete", "Do you want to delete user '" + user.DisplayName + "'?", MessageBoxButton.YesNo, Application.Current.MainWindow) != MessageBoxResult.Yes)
        return;
      this.Users.DeleteChildItem((ISystemItem) user);
    }

    private static bool ChangePassword(IChangePasswordModel model)
    {
      bool saved = false;
      UserChangePassword userChangePasswordWindow = new UserChangePassword()
      {
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        Owner = Application.Current.MainWindow,
        DataContext = (object) model
      };
      // OnSaved is hooked before ShowDialog, so a save made while the dialog is open is recorded.
      model.OnSaved += (EventHandler) ((sender, args) => saved = true);
      model.Close = (Action) (() => ((Window) userChangePasswordWindow).Close());
      ((Window) userChangePasswordWindow).ShowDialog();
      return saved;
    }

    internal async Task CopyTasksAsync(FolderViewModel target, IEnumerable<TaskViewModel> tasks)
    {
      // The service calls this with its task list. Every task is checked against the target before
      // anything is copied. A name clash is rethrown with the clashing task name, and otherwise
      // the user is asked whether to continue.
      CopyToFolderService service = new CopyToFolderService(new Func<IReadOnlyList<TaskViewModel>, FolderViewModel>(tasksList =>
      {
        try
        {
          foreach (TaskViewModel task in tasksList)
            task.VerifyCanMoveTo(target);
        }
        catch (PublicOperationException ex) when (ex.InnerException is NameNotUniqueException innerException)
        {
          // Only a public operation exception wrapping a name clash is converted. Other exceptions
          // from VerifyCanMoveTo propagate unchanged.
          throw new Exception("Item cannot be copied. Task name '" + innerException.InvalidName + "' already exists in this folder.");
        }
        // Returning null tells the copy service not to copy.
        return this.AskCopyTasks(tasksList) ? target : (FolderViewModel) null;
      }));
      await service.Execute(tasks);
    }

    internal bool AskCopyTasks(IReadOnlyList<TaskViewModel> tasksList)
    {
      bool shouldCopy = false;
      // An empty list never copies.
      if (tasksList != null && tasksList.Count == 0)
      {
        shouldCopy = false;
      }
      else
      {
        // Tasks using internal memory need an OK on a warning. The singular wording is used when
        // exactly one task is in the list.
        if (tasksList.Any<TaskViewModel>((Func<TaskViewModel, bool>) (e => e.GetUsesInternalMemory())))
        {
          string messageBoxText = tasksList.Count == 1 ? "One or more existing internal memory repositories detected. The task should be reconfigured if a different repository is required." : "One or more tasks containing internal memory detected. Tasks should be reconfigured if different repositories are required.";
          shouldCopy = BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title, messageBoxText, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }
        else
          shouldCopy = true;
      }
      return shouldCopy;
    }

    internal async Task MoveToFolderAsync(IEnumerable<TaskViewModel> tasks, IEnumerable<FolderViewModel> folders, FolderViewModel destinationFolder, Predicate<TaskViewModel> taskFilter)
    {
      // The destination is fixed, so the prompt only confirms. A declined prompt returns null and
      // the service does not move.
      Func<IReadOnlyList<FolderViewModel>, IReadOnlyList<TaskViewModel>, FolderViewModel> askToMove = (Func<IReadOnlyList<FolderViewModel>, IReadOnlyList<TaskViewModel>, FolderViewModel>) ((foldersList, tasksList) => ClientModel.AskMoveToFolder(destinationFolder, foldersList, tasksList) ? destinationFolder : (FolderViewModel) null);
      MoveToFolderService service = new MoveToFolderService(askToMove);
      // A null filter moves all tasks. Otherwise only tasks passing the filter are given to the
      // service. PasteAsync passes the lock check here.
      await service.Execute(folders, taskFilter == null ? tasks : tasks.Where<TaskViewModel>((Func<TaskViewModel, bool>) (e => taskFilter(e))));
    }

    private static bool AskMoveToFolder(FolderViewModel destinationFolder, IReadOnlyList<FolderViewModel> foldersList, IReadOnlyList<TaskViewModel> tasksList)
    {
      // With nothing to move, this answers false without showing a prompt.
      if (tasksList.Count == 0 && foldersList.Count == 0)
        return false;
      // The wording depends on the counts. One task or one folder is named. Several of one kind
      // are counted as tasks or folders. A mix is counted as items, for example 2 folders and 1
      // task reads "these 3 items".
      string messageBoxText = foldersList.Count == 0 ? (tasksList.Count == 1 ? "Are you sure you want to move '" + tasksList[0].Name + "' to '" + destinationFolder.Name + "'?" : string.Format("Are you sure you want to move these {0} tasks to '{1}'?", (object) tasksList.Count, (object) destinationFolder.Name)) : (tasksList.Count == 0 ? (foldersList.Count == 1 ? "Are you sure you want to move '" + foldersList[0].Name + "' to '" + destinationFolder.Name + "'?" : string.Format("Are you sure you want to move these {0} folders to '{1}'?", (object) foldersList.Count, (object) destinationFolder.Name)) : string.Format("Are you sure you want to move these {0} items to '{1}'?", (object) (foldersList.Count + tasksList.Count), (object) destinationFolder.Name));
      // Only an explicit No declines. Any other result counts as consent.
      return BpaMessageBox.ShowQuestion(Application.Current.MainWindow?.Title, messageBoxText, MessageBoxButton.YesNo) != MessageBoxResult.No;
    }

    /// <summary>
    /// Used as a filter before copy, duplicate and cut-paste. A locked task shows a warning naming
    /// the lock holder and machine and is dropped, while unlocked tasks pass.
    /// </summary>
    public bool HandleTaskLockState(TaskViewModel task)
    {
      ILockInfo lockInfo = this._session.Locks.GetLockInfo(((IEntry) task.Model.Model).EntryId);
      if (lockInfo != null && lockInfo.IsLocked)
      {
        string messageBoxText = "'" + task.Name + "' is locked by " + lockInfo.User + " on '" + lockInfo.Machine + "'";
        BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title, messageBoxText, MessageBoxButton.OK);
        return false;
      }
      return true;
    }

    public async Task PasteAsync(FolderViewModel target)
    {
      // Nothing is pasted when no copy or cut is pending.
      if (this._clipboardManager.Operation == ClipboardOperation.NotSet)
        return;
      // If any clipboard task has been deleted, the user is told and the clipboard is cleared. The
      // method then goes on to the loader below.
      if (this._clipboardManager.Tasks.Any<TaskViewModel>((Func<TaskViewModel, bool>) (e => e.IsDeleted)))
      {
        BpaMessageBox.Show(Application.Current.MainWindow?.Title + " - Information", "Paste cannot be completed. One or more source tasks have been deleted.", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        this._clipboardManager.Clear();
      }
      await this._asyncTasks.RunAsync(this.MakeLoaderTask("Pasting...", Application.Current.MainWindow, (Func<Task>) (async () =>
      {
        // The operation is read inside the loader, after the deleted-task check above may have
        // cleared the clipboard.
        switch (this._clipboardManager.Operation)
        {
          case ClipboardOperation.Copy:
            // Copy keeps the clipboard contents, so the same tasks can be pasted again. Locked
            // tasks are filtered out first.
            await this.CopyTasksAsync(target, (IEnumerable<TaskViewModel>) this._clipboardManager.Tasks.Where<TaskViewModel>(new Func<TaskViewModel, bool>(this.HandleTaskLockState)));
            break;
          case ClipboardOperation.Cut:
            await this.MoveToFolderAsync((IEnumerable<TaskViewModel>) this._clipboardManager.Tasks, (IEnumerable<FolderViewModel>) null, target, new Predicate<TaskViewModel>(this.HandleTaskLockState));
            break;
        }
      })));
      // Only a cut is cleared after the paste, so the moved tasks cannot be pasted a second time.
      if (this._clipboardManager.Operation != ClipboardOperation.Cut)
        return;
      this._clipboardManager.Clear();
    }

    /// <summary>
    /// Wraps a folder as a node in the move dialog tree. Every node passes the same select callback
    /// down to its children.
    /// </summary>
    private class FolderViewModelMoveToFolderItem : IMoveToFolderItem
    {
      private readonly FolderViewModel _folder;
      private readonly Func<FolderViewModel, bool> _select;

      public FolderViewModelMoveToFolderItem(FolderViewModel folder, Func<FolderViewModel, bool> select)
      {
        this._folder = folder;
        this._select = select;
      }

      public string Name
      {
        get
        {
          return this._folder.Name;
        }
      }

      public IEnumerable<IMoveToFolderItem> Folders
      {
        get
        {
          // Child nodes are built lazily each time the dialog reads Folders, so the tree follows
          // the folder's current subfolders.
          return this._folder.Folders.Cast<FolderViewModel>().Select<FolderViewModel, ClientModel.FolderViewModelMoveToFolderItem>((Func<FolderViewModel, ClientModel.FolderViewModelMoveToFolderItem>) (e => new ClientModel.FolderViewModelMoveToFolderItem(e, this._select)));
        }
      }

      public bool Select()
      {
        // Returns the callback's answer. In SelectFolderToMove, that answer is whether the user
        // confirmed this folder as the destination.
        return this._select(this._folder);
      }
    }

    /// <summary>
    /// The copy-dialog counterpart of the move node. Selecting it returns the copy operation's task
    /// instead of a yes/no answer.
    /// </summary>
    private class FolderViewModelCopyToFolderItem : ICopyToFolderItem
    {
      private readonly FolderViewModel _folder;
      private readonly Func<FolderViewModel, Task> _select;

      public FolderViewModelCopyToFolderItem(FolderViewModel folder, Func<FolderViewModel, Task> select)
      {
        this._folder = folder;
        this._select = select;
      }

      public string Name
      {
        get
        {
          return this._folder.Name;
        }
      }

      public IEnumerable<ICopyToFolderItem> Folders
      {
        get
        {
          // Children share the parent's select callback, so choosing any subfolder starts the same
          // copy of the captured task list.
          return this._folder.Folders.Cast<FolderViewModel>().Select<FolderViewModel, ClientModel.FolderViewModelCopyToFolderItem>((Func<FolderViewModel, ClientModel.FolderViewModelCopyToFolderItem>) (e => new ClientModel.FolderViewModelCopyToFolderItem(e, this._select)));
        }
      }

      public Task Select()
      {
        // The caller gets the running copy task and can await it to observe completion or failure.
        return this._select(this._folder);
      }
    }
  }
}
