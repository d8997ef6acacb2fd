/*
 * Keeps a list of task runs reported by a server status connection, ready for the UI to bind to,
 * with the newest run first. The constructor opens a connection sink, registers callbacks for task
 * and action notifications, asks for the current status list, and starts a 10-second dispatcher
 * timer on the UI thread. Task notifications add or update entries and record when each entry last
 * changed. Action notifications replace the matching action in that task's action list. Each timer
 * tick removes entries that are older than 10 seconds and either finished or marked for deletion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BPAClientServices.Extensions;
using BPAClientServices.Helpers;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public class ServerStatusMonitor : SystemItem, IDisposable, INotifyPropertyChanged
    {
        readonly IServerStatus _serverStat;
        readonly IConnectionSink _serverSync;

        /// <summary>
        /// Holds the time of the last task notification for each entry in ActiveTasks.
        /// RefreshActiveTasks reads it to work out how old each entry is.
        /// </summary>
        readonly Dictionary<object, DateTime> _statusArrivalTime = new Dictionary<object, DateTime>();

        /// <summary>
        /// UpdateStatusForTasks inserts new runs at index 0, so the list runs from newest to
        /// oldest.
        /// </summary>
        public IList<IServerStatusMonitorStatusInfo> ActiveTasks { get; } = new ActiveTasksList();

        public ServerStatusMonitor(IServerStatus serverStat)
            : base("Server status")
        {
            _serverStat = serverStat;
            // A DispatcherTimer belongs to the dispatcher of the thread that creates it, so it is
            // created inside BeginInvoke to tie its ticks to the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                    var timer = new System.Windows.Threading.DispatcherTimer();
                    timer.Interval = TimeSpan.FromSeconds(10);    // refresh timer with 10 seconds
                    timer.Tick += Timer_Tick;    // bind timer tick event with method Timer_Tick
                    timer.Start();
            }));
            // Both handlers are registered before RequestStatusList, so the replies to that
            // request already reach UpdateStatusForTasks and UpdateStatusForActions.
            _serverSync = _serverStat.NewConnectionSink(true);
            _serverSync.SetOnTaskNotify(UpdateStatusForTasks);
            _serverSync.SetOnActionNotify(UpdateStatusForActions);

            _serverSync.RequestStatusList();

            ServerMachineName = _serverStat.GetServerMachineName();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Ticks come every 10 seconds and the age limit is also 10. A run that finished at t=3
            // is still 7 seconds old at the t=10 tick and is kept, then removed at the t=20 tick,
            // so it stays visible for 10 to 20 seconds.
            RefreshActiveTasks(10); // refresh the active tasks in active tasks view
        }

        /// <summary>
        /// This method remove Active Tasks which are last updated more than 10 seconds back with status Completed, Failed, Cancelled and Marked for deletion
        /// </summary>
        private void RefreshActiveTasks(int refreshInterval)
        {
            // ToList copies the list before the loop below removes items, so the removals never
            // change the collection being enumerated. An entry is selected when it is older than
            // refreshInterval and either its status is not pending or processing, or it is marked
            // for deletion. A Completed run 12 seconds old is removed; a Processing run 30 seconds
            // old is kept unless it is marked.
            var forDeletion = ActiveTasks
                .ToList()
                .Select(taskRun => new {taskRun, seconds = (DateTime.Now - _statusArrivalTime[taskRun]).TotalSeconds })
                .Select(a => new { a.taskRun, a.seconds, status = ((ITaskStatusInfo)a.taskRun.Task).Status })
                .Where(a => a.seconds > refreshInterval && ((a.status != TaskActionStatusInfo.IW_STATUS_PENDING && a.status != TaskActionStatusInfo.IW_STATUS_PROCESSING) || a.taskRun.MarkedForDeletion))
                .Select(a => a.taskRun);

            foreach (ServerStatusMonitorStatusInfo t in forDeletion)
            {
                // Setting TaskActions raises PropertyChanged, so views bound to the action list
                // let go of it before the entry leaves the list.
                t.TaskActions = null;
                ActiveTasks.Remove(t);
            }
        }

        private void UpdateStatusForTasks(ITaskStatusInfo info)
        {
            // The sink may call back on another thread, so all changes to ActiveTasks are posted
            // to the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IList<object> taskActions = null;
                    ServerStatusMonitorStatusInfo taskRun = null;
                    // The loop does not break, so every entry with the same TaskInstance is
                    // updated, and taskRun ends up as the last match.
                    foreach (ServerStatusMonitorStatusInfo t in ActiveTasks)
                    {
                        var t1 = (ITaskStatusInfo)t.Task;
                        if (info.TaskInstance == t1.TaskInstance)
                        {
                            taskActions = t.TaskActions;
                            taskRun = t;
                            if (info.EventType != StatusInfoEventType.Delete)
                            {
                                t.Task = info;
                            }
                            else
                            {
                                // A Delete event keeps the previous Task info and only sets the
                                // flag. RefreshActiveTasks then removes the entry even if its last
                                // status was pending or processing.
                                t.MarkedForDeletion = true;
                            }
                        }
                    }
                    // Notifications with an empty TaskInstance are never added as new entries.
                    if (taskRun == null && info.TaskInstance != Guid.Empty)
                    {
                        taskRun = new ServerStatusMonitorStatusInfo { Task = info, TaskActions = new System.Collections.ObjectModel.ObservableCollection<object>() };
                        ActiveTasks.Insert(0, taskRun);
                    }
                    if (taskRun != null)
                    {

                        // The timestamp is renewed for matched entries too, including Delete
                        // events, so each notification restarts the 10-second age.
                        _statusArrivalTime[taskRun] = DateTime.Now;
                    }
                }));
        }

        private void UpdateStatusForActions(IActionStatusInfo info)
        {

            // Actions without a name are dropped before anything is dispatched.
            if (string.IsNullOrEmpty(info.Name)) return;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    foreach (ServerStatusMonitorStatusInfo t in ActiveTasks)
                    {
                        var t1 = (ITaskStatusInfo)t.Task;
                        // Actions for a task that is not in ActiveTasks are thrown away, and they
                        // never update the arrival time.
                        if (info.TaskInstance == t1.TaskInstance)
                        {
                            IList<object> existing = t.TaskActions;
                            object actionInfo =
                                existing.FirstOrDefault(s => ((IActionStatusInfo)s).ActionInstance == info.ActionInstance);
                            if (actionInfo != null)
                            {
                                // Removing the old entry and adding the new one moves the latest
                                // report of an action to the end of the list.
                                existing.Remove(actionInfo);
                            }
                            existing.Add(info);

                        }
                    }

                }));
            

        }

        public string ServerMachineName { get; set; }


        bool _disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only the connection sink is released. Calls after the first do nothing because of
        /// _disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    ((IDisposable)_serverSync).Dispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }

    public class ServerStatusMonitorStatusInfo : SystemItem, IServerStatusMonitorStatusInfo
    {
        object _task;
        IList<Object> _taskActions;

        public ServerStatusMonitorStatusInfo()
            : base("Status Information")
        {
        }

        public bool MarkedForDeletion { get; set; }

        public Object Task
        {
            get { return _task; }
            set { _task = value; OnPropertyChanged(nameof(Task)); }
        }

        public IList<Object> TaskActions
        {
            get { return _taskActions; }
            set { _taskActions = value; OnPropertyChanged(nameof(TaskActions)); }
        }
    }
}
