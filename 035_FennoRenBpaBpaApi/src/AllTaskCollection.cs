using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Manages collection of tasks in the Solution Store Branch
    /// </summary>
    internal class AllTaskCollection : IAllTasks
    {
        /// <summary>
        /// Lists, opens and terminates tasks, working through the task data repository.
        /// </summary>
        public AllTaskCollection(ITaskDataRepository taskDataRepository,
            ITaskFactory taskFactory,
            StoreEdgeFromEntryIdFactory storeEdgeIdFactory,
            IEntryIdFactory entryIdFactory,
            IClientConnectorDomain clientConnectorDomain)
        {
            _entryIdFactory = entryIdFactory;
            _configStore = taskDataRepository;
            _taskFactory = taskFactory;
            _storeEdgeIdFactory = storeEdgeIdFactory;
            _clientConnectorDomain = clientConnectorDomain;
        }

        /// <summary>
        /// Opens a task from the Task Store Root with the given Id
        /// </summary>
        /// <param name="taskId">Id of the task to be opened</param>
        /// <returns>ITask object representing the task</returns>
        public ITask OpenTask(IEntryId taskId)
        {
            // Loads the data first; the store edge id is built from the same task id.
            var taskData = this._configStore.Load(taskId);
            var task = this._taskFactory.CreateTask(_storeEdgeIdFactory(taskId), taskData);
            return task;
        }

        /// <summary>
        /// Opens a task from the Task Store Root with the given Id
        /// </summary>
        /// <param name="taskId">Id of the task to be opened</param>
        /// <returns>ITask object representing the task</returns>
        public ITask OpenTask(uint taskId)
        {
            // A plain number is turned into a task entry id in the task store scope.
            var entryId = _entryIdFactory.CreateEntryId(EntryScopeEnum.ScTaskStore, EntryType.ETGUID_TASK, taskId);
            return OpenTask(entryId);
        }

        public IEnumerator<ITask> GetEnumerator()
        {
            // Every enumeration reads the store again and creates new task objects.
            return ListItems().GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Force-terminate a running task
        /// </summary>
        /// <param name="guidTaskInstance">Instance ID of the task to be terminated</param>
        public void TerminateTask(Guid guidTaskInstance)
        {
            // Sends termination for the given running instance; stored tasks are not changed.
            _clientConnectorDomain.TerminateTask(guidTaskInstance);
        }

        private IEnumerable<ITask> ListItems()
        {
            // The filter takes every entry; each one gives an entry id and its data.
            var items = _configStore.ListItems((eid, data) => true)
                                    .Select(s => _taskFactory.CreateTask(_storeEdgeIdFactory(s.Item1), s.Item2));
            return items;
        }

        private readonly ITaskDataRepository _configStore;
        private readonly ITaskFactory _taskFactory;
        readonly StoreEdgeFromEntryIdFactory _storeEdgeIdFactory;
        readonly IEntryIdFactory _entryIdFactory;
        private readonly IClientConnectorDomain _clientConnectorDomain;
    }
}
