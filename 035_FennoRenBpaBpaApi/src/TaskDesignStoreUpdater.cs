/*
 * Writes a task's control flow back to the config store in a fixed order. First, every available
 * step's exported data is saved under the task. Next, all stored flow links in the link scope are
 * deleted and recreated from the flow graph. Last, stored steps that are no longer in the flow are
 * deleted recursively, so the store's steps and links mirror the given control flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
	internal class TaskDesignStoreUpdater : ITaskDesignStoreUpdater
	{
		private readonly IConfigStore _configStore;
		private readonly IEntryIdGenerator _entryPlaceholderFactory;
        private readonly ISpecializedFlowEdgeFactory _flowEdgeFactory;
        private readonly IChunksSetExporter _chunksSetExporter;

        public TaskDesignStoreUpdater(
            IConfigStore configStore,
            IEntryIdGenerator entryPlaceholderFactory,
            ISpecializedFlowEdgeFactory flowEdgeFactory,
            IChunksSetExporter chunksSetExporter)
		{
			_configStore = configStore;
			_entryPlaceholderFactory = entryPlaceholderFactory;
            _flowEdgeFactory = flowEdgeFactory;
            _chunksSetExporter = chunksSetExporter;
        }

		public void Update(IEntryId taskEntryId, ITaskChunksSet taskChunksSet, ITaskControlFlow controlFlow)
		{
			var linkScope = new Guid("{4D4009F6-819D-4a28-871F-73EBA6A8E9A6}");

			var placeholderToRealEntryId = new Dictionary<string, IEntryId>();
			var otherStuffToSave = new List<Action>();
			
			foreach (var step in controlFlow.AvailableSteps)
			{
				var entryId = step.EntryId;
				var stepData = step.ExportData();
				// Each step is saved under the task entry after its exported data passes through
				// the exporter with the step's own scope and type.
				_configStore.SaveEntry(entryId, taskEntryId, 1, 
					_chunksSetExporter.Import(stepData, step.EntryId.Scope, step.EntryId.Type)
					);
			}

			// The ids are copied into a list before deleting, so no entries are removed while the
			// store's sequence is still being read.
			var existing = _configStore.ListItemsByParent(taskEntryId, EntryScopeEnum.ESCOPE_TASKLINK, linkScope, null).Select(t => t.Id).ToList(); 
			foreach (var entryId in existing)
			{
				_configStore.DeleteEntry(entryId);
			}

			void CreateEdge(IStepEditor source, IStepLinkTarget target)
			{
				// Ids are looked up by their string form in placeholderToRealEntryId; an id with
				// no entry there is used as it is.
				Func<IEntryId, IEntryId> eidOrPlaceholder = realOrFakeId =>
				{
					return placeholderToRealEntryId.TryGetValue(realOrFakeId.ToString(), out var placeholder)
						? placeholder
						: realOrFakeId;
				};

				var sourceEntryId = eidOrPlaceholder(source.EntryId);
				var targetEntryId = eidOrPlaceholder(target.TargetStep.EntryId);

				// The cast requires every link target in the flow graph to implement the internal
				// interface, which carries the else flag, condition script and custom data.
				var edge = (IStepLinkTargetInternal)target;

                var flowEdgeEntryChunks = _flowEdgeFactory.CreateFlowEdge(
                    sourceEntryId,
                    targetEntryId,
                    edge.IsElse,
                    edge.ConditionScript,
                    edge.Name,
                    edge.Description,
                    edge.XCustomData).ToChunksSet();

                // Each edge gets a new entry in the flow domain under the link scope before its
                // chunks are saved under the task.
                var newEntryId = _configStore.CreateEntry(ENTRYTYPE_DOMAIN.ET_FLOW, linkScope);
                _configStore.SaveEntry(newEntryId, taskEntryId, 1, flowEdgeEntryChunks);
            }

			foreach (var edge in controlFlow.FlowGraph.ToEdges())
			{
				CreateEdge(edge.Key, edge.Value);
			}

			foreach (var saveAction in otherStuffToSave)
			{
				saveAction();
			}

            // Step ids are compared by their string form, so an entry id instance from the store
            // matches a flow step whose id has the same text.
            var existingEntiryIds = controlFlow.AvailableSteps.Select(s => s.EntryId.ToString()).ToLookup(s => s, s => s);
            var stepsToBeDeleted = new List<IEntryId>();
           
            // Only these three scopes are checked, the same ones TaskDesign loads steps from.
            var scopesToVerify = new[]{EntryScopeEnum.ESCOPE_TASKSTEP, EntryScopeEnum.ESCOPE_SERVER, EntryScopeEnum.ESCOPE_TASK};

            foreach (var scope in scopesToVerify)
            {
                var additionalStepsToDelete = _configStore.ListItemsByParent(taskEntryId, scope, Guid.Empty, null)
                    .Where(t => !existingEntiryIds.Contains(t.Id.ToString()))
                    .Select(t => t.Id);
                stepsToBeDeleted.AddRange(additionalStepsToDelete);
            }

            // Deletion starts only after every scope has been listed, since the loop above still
            // queries the store.
            foreach (var stepEid in stepsToBeDeleted)
            {
                _configStore.RecursiveDelete(stepEid);
            }
        }
	}
}
