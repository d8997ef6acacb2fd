/*
 * Creates tasks in three ways. One builds a fresh in-memory task from default chunks and the next
 * task id. Another does the same but runs a callback before the task object is built, which is how
 * CreateNewOnStore saves it. The third copies an existing task tree into a target folder,
 * rewriting the task's name and times and remapping step data during the copy, then reloads the
 * stored result to build the task.
 */
using System;
using System.Linq;
using FennoRen.Bpa.BpaApi.Scopes.Steps;
using FennoRen.Bpa.BpaApi.Repositories;

namespace FennoRen.Bpa.BpaApi
{
	internal class TaskCreationService : ITaskCreator
	{
		private readonly ITaskFactory _taskFactory;
		private readonly IConfigStore _configStore;
		private readonly IEntryIdFactory _entryIdFactory;
		private readonly INewTaskDefaultDataFactory _newTaskDefaultChunksSetFactory;
		private readonly StoreEdgeFactory _storeEdgeFactory;
		private readonly IEntryIdSequence _entryIdSequence;
		private readonly ITaskDataRepository _taskDataRepository;
		private readonly IEntriesCopying _entriesCopying;
		private readonly IStepImportDataRemapping _stepImportDataRemapping;
		private readonly ICurrentTime _currentTime;
		private readonly IWellKnownStepTypesGuids _wellKnownSteps;

		public TaskCreationService(
			INewTaskDefaultDataFactory newTaskDefaultChunksSetFactory,
			ITaskFactory taskFactory,
			IConfigStore configStore,
			IEntryIdFactory entryIdFactory,
			StoreEdgeFactory storeEdgeFactory,
			IEntryIdSequence entryIdSequence,
			ITaskDataRepository taskDataRepository,
			IEntriesCopying entriesCopying,
			IStepImportDataRemapping stepImportDataRemapping,
			ICurrentTime currentTime,
			IWellKnownStepTypesGuids wellKnownSteps)
		{
			_newTaskDefaultChunksSetFactory = newTaskDefaultChunksSetFactory;
			_entryIdFactory = entryIdFactory;
			_configStore = configStore;
			_taskFactory = taskFactory;
			_storeEdgeFactory = storeEdgeFactory;
			_entryIdSequence = entryIdSequence;
			_taskDataRepository = taskDataRepository;
			_entriesCopying = entriesCopying;
			_stepImportDataRemapping = stepImportDataRemapping;
			_currentTime = currentTime;
			_wellKnownSteps = wellKnownSteps;
		}

		public ITask CreateNewOnStore(IEntryId folderId, string name)
		{
			// The save runs inside the callback, so the store holds the task data before the task
			// object exists; it is saved with no task variables.
			return CreateNewInMemory(folderId, name, (newTaskEntryId, newTaskChunksSet) =>
			{
				_taskDataRepository.Save(_storeEdgeFactory(newTaskEntryId, folderId), newTaskChunksSet, Enumerable.Empty<ITaskVariable>());
			});
		}

		public ITask CreateNewInMemory(IEntryId folderId, string name)
		{
			var newTaskChunksSet = _newTaskDefaultChunksSetFactory.NewTaskChunksSet(name);

			var taskEntryId = _entryIdSequence.NextTaskId();
			var task = _taskFactory.CreateTask(_storeEdgeFactory(taskEntryId, folderId), newTaskChunksSet);

			return task;
		}

		class ToolConfigData : IToolConfigData
		{
			public IEntryId TaskId { get; set; }

            public IEntryId StepId { get; set; }

            public IEntryChunksSet StepData { get; set; }
        }

        public ITask CreateFromTask(IEntryId targetId, string targetName, ITask sourceTask)
		{
            // The origin provider supplies the source that the tree is copied from, so tasks
            // without it are rejected up front.
            if (!(sourceTask is IEntryOriginProvider))
                throw new ArgumentException("the source task must be a well known implementation and you must have full access to the object");

            var targetIdForSourceTask = _entriesCopying.CopyTree(targetId, ((IEntryOriginProvider)sourceTask).Origin, ((IEntry)sourceTask).EntryId, (tid, tdata, sid) =>
			{
				// First callback: only project-scope task entries get the new name, plus creation
				// and modification times set to the same instant.
				if (tid.Scope == EntryScopeEnum.ESCOPE_PROJECT && tid.Type == EntryType.ETGUID_TASK)
				{
					tdata.AddName(targetName);
					var date = _currentTime.Now;
					tdata.AddCreatedAt(date);
					tdata.AddModifiedAt(date);
				}
				return tdata;
			}, (tid, tpid, tdata, sid, entriesMap) =>
			{
				// Second callback: task-step and task-scope entries are wrapped so the export
				// remapping can run over their data with an identity id mapping.
				if (tid.Scope == EntryScopeEnum.ESCOPE_TASKSTEP || tid.Scope == EntryScopeEnum.ESCOPE_TASK)
				{
					ToolConfigData loadedStep = new ToolConfigData { StepData = tdata, StepId = sid };
					_stepImportDataRemapping.ExportDataRemapping(loadedStep, eId => eId, _configStore);
					if (tid.Type == _wellKnownSteps.CreateWorkflowJob)
					{
						// Workflow-job steps refer to another entry through the chunk named here;
						// that id is replaced by the id its copy received, looked up in
						// entriesMap, so the copy points into the copied tree.
						var inside = _entryIdFactory.CreateEntryId(loadedStep.StepData.GetEntryIdChunk("LJCE"));
						var insideNew = entriesMap.EntriesMap[inside];
						loadedStep.StepData.AddEntryIdChunk("LJCE", insideNew);
					}
					tdata = loadedStep.StepData;
				}
				return tdata;
			});

            // CopyTree returns the id of the copied task, whose stored data is read back to build
            // the task under targetId.
            var t = _taskDataRepository.Load(targetIdForSourceTask);
            var o = _taskFactory.CreateTask(_storeEdgeFactory(targetIdForSourceTask, targetId), t);

            return o;
		}

		public ITask CreateNewInMemory(IEntryId folderId, string name, Action<IEntryId, ITaskChunksSet> postConstructionJob)
		{
			var newTaskChunksSet = _newTaskDefaultChunksSetFactory.NewTaskChunksSet(name);

			var taskEntryId = _entryIdSequence.NextTaskId();
		
			// The callback gets the id and chunks before the store edge and task are made, so it
			// can persist or change the data first.
			postConstructionJob(taskEntryId, newTaskChunksSet);

			var taskStoreEdgeId = _storeEdgeFactory(taskEntryId, folderId);
			return _taskFactory.CreateTask(taskStoreEdgeId, newTaskChunksSet);
		}
	}
}
