/*
 * Holds a task's available steps and the graph of links between them, and tracks which step is the
 * start. RecalculateStartStep chooses a start among the visible action steps and marks it. It
 * raises OnStartStepChanged afterwards when the choice differs from the previous start.
 */
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi {

	internal class TaskControlFlow : ITaskControlFlow {

		public TaskControlFlow(AvailableStepsListFactory availableStepsFactory, StepsGraphFactory stepsGraphFactory, IEntryIdComparer entryIdComparer) {
			AvailableSteps = availableStepsFactory();
			FlowGraph = stepsGraphFactory();
			_entryIdComparer = entryIdComparer;
		}

		public event StartStepChangedDelegate OnStartStepChanged;

		public IStepsGraph FlowGraph {
			get;
		}

		public IAvailableStepsList AvailableSteps {
			get;
		}

		public System.Collections.Generic.IEnumerable<IInternalStepEditor> AvailableVisibleActionSteps {
			get {
				return AvailableSteps.Where(s => s.DesignLocation.HasValue);
			}
		}

		public IStepEditor StartStep {
			get {
				return _startStep;
			}
			// Stores the available step with the same entry id, not the passed object; a value
			// that matches no available step leaves the start unchanged.
			set {
				if (value == null) {
					_startStep = null;
					return;
				}

				foreach (var availableStep in AvailableSteps) {
					if (_entryIdComparer.Equals(availableStep.EntryId, value.EntryId)) {
						_startStep = availableStep;
						return;
					}
				}
			}
		}

		public void RecalculateStartStep() {
			// These are the targets of links leaving decision or portion-control steps.
			var stepsStartingFromByLinks = FlowGraph.ToEdges().Where(e => IsActionStep(e.Key.EntryId.Scope)).Select(e => e.Value.TargetStep).ToList();
			var actionSteps = AvailableSteps.Where(s => IsActionStep(s.EntryId.Scope)).ToList();

			var stepsStartedFromWithoutLinks = actionSteps.Except(stepsStartingFromByLinks).Where(a => a.DesignLocation.HasValue).ToList();

			// The preferred start is the first visible action step, by name, that is not such a
			// target. If every one is a target, candidate2 falls back to the first visible action
			// step by name.
			var candidate1 = stepsStartedFromWithoutLinks.OrderBy(s => s.Name).FirstOrDefault();

			var candidate2 = candidate1 == null ? actionSteps.Where(a => a.DesignLocation.HasValue).OrderBy(s => s.Name).FirstOrDefault() : null;

			Action invokation = () => { };

			// The old and new starts are captured here, but the event is raised only at the end,
			// after the new start is marked.
			if (!ReferenceEquals(candidate1 ?? candidate2, StartStep)) {
				var oldStartStep = StartStep;
				var newStartStep = candidate1 ?? candidate2;

				invokation = () => OnStartStepChanged?.Invoke(new StartStepChangedArgs(oldStartStep, newStartStep));
			}

			var internalStepEditor = candidate1 ?? candidate2;
			if (internalStepEditor != null) {
				internalStepEditor.MarkAsStart();
			} else {
				StartStep = null;
			}

			invokation();
		}

		internal static bool IsActionStep(EntryScopeEnum scope) {
			return scope == EntryScopeEnum.ESC_PORTIONCONTROL || scope == EntryScopeEnum.ESC_DECISION;
		}

		private readonly IEntryIdComparer _entryIdComparer;

		private IInternalStepEditor _startStep;

	}

}
