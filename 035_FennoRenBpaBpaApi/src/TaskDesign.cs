/*
 * Loads a task's design from the secured config store. Load reads the task's scoped store and
 * turns each listed entry into a step or step link through the supplied factories. Steps and
 * StepLinks are null until Load runs, and each call to Load replaces both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Repositories;

namespace FennoRen.Bpa.BpaApi
{
	internal class TaskDesign : ITaskDesign
	{
		private readonly IEntryChunksSet _chunks;
		private readonly IEntryId _taskId;
		private readonly ISecuredConfigStore _securedConfigStore;
	
		private readonly Func<IEntryId, IEntryChunksSet, IStep> _stepFromEidFactory;
		private readonly ISpecializedStepLinkFactory _stepLinkFactory;
		private readonly StoreEdgeFromEntryIdFactory _storeEdgeFactory;

		private List<IStep> _steps;
		private List<IStepLink> _stepLinks;

		public TaskDesign(
			IEntryId taskId, 
			ISecuredConfigStore securedConfigStore, 
			IEntryChunksSet chunks,
			CreateStepDelegate stepFactory,
			ISpecializedStepLinkFactory stepLinkFactory,
			StoreEdgeFromEntryIdFactory storeEdgeFactory)
		{
			_securedConfigStore = securedConfigStore;
			_taskId = taskId;
			_chunks = chunks;
			// The step factory takes a store edge, so each entry id is first turned into one with
			// the edge factory.
			_stepFromEidFactory = (IEntryId eid, IEntryChunksSet chunksSet) => stepFactory(storeEdgeFactory(eid), chunksSet);
			_stepLinkFactory = stepLinkFactory;
			_storeEdgeFactory = storeEdgeFactory;
		}

		public void Load()
		{
			var scopeStore = _securedConfigStore.GetScopedConfigStore(_taskId);
			// Steps must load first, because the link factory is given _steps, which only the
			// previous line sets.
			_steps = LoadSteps(scopeStore);
			_stepLinks = LoadStepLinks(scopeStore);
		}

		private List<IStep> LoadSteps(IScopedConfigStore store)
		{
			// Steps come in a fixed order: task-step scope, then task scope, then server scope,
			// each queried with Guid.Empty as the type.
			var standardSteps = LoadObjects<IStep>(store, EntryScopeEnum.ESCOPE_TASKSTEP, Guid.Empty, _stepFromEidFactory);
			var reusableSteps = LoadObjects<IStep>(store, EntryScopeEnum.ESCOPE_TASK, Guid.Empty, _stepFromEidFactory);
			var decisions = LoadObjects<IStep>(store, EntryScopeEnum.ESCOPE_SERVER, Guid.Empty, _stepFromEidFactory);
			var listOfSteps = new List<IStep>();
			listOfSteps.AddRange(standardSteps);
			listOfSteps.AddRange(reusableSteps);
			listOfSteps.AddRange(decisions);
			return listOfSteps;
		}

		private List<IStepLink> LoadStepLinks(IScopedConfigStore store)
		{
			var standardStepLinks = LoadObjects<IStepLink>(store, EntryScopeEnum.ESCOPE_LINKTSTEP,
				Guid.Empty, (entryId, chunksSet) =>
				{
					return _stepLinkFactory.NewStepLink(entryId, chunksSet, _steps);
				});
			return standardStepLinks;
		}

		private List<T> LoadObjects<T>(IScopedConfigStore store, EntryScopeEnum scope, Guid type, Func<IEntryId, IEntryChunksSet, T> step)
		{
			var object_list = store.ListItems(scope, type);
			// ToList materializes the results right away, so the factories run during Load and not
			// on later enumeration.
			var result_list = object_list.Select(t => step(t.Id, t.Data)).ToList();
			return result_list;
		}

		public IEnumerable<IStep> Steps => _steps;

		public IEnumerable<IStepLink> StepLinks => _stepLinks;

		public IEnumerable<IStep> StartSteps => throw new NotImplementedException();
	}
}
