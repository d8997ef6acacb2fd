/*
 * Creates task editors with a fresh control flow, either empty or filled from a task design. Steps
 * are validated and added first, recording which editor each design step became. Links are added
 * afterwards by looking up both ends in that map, so a link to a step not in the design throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi {

	internal class TaskEditorFromTaskDesignFactory : ITaskEditorFromTaskDesignFactory {

		public TaskEditorFromTaskDesignFactory(TaskEditorFactory taskEditorFactory, StepEditorFactory stepEditorFactory, TaskControlFlowFactory taskControlFlowFactory) {
			_taskEditorFactory = taskEditorFactory;
			_taskControlFlowFactory = taskControlFlowFactory;
		}

		public ITaskEditor CreateEmptyTaskEditor(IEntryId taskId, ITaskFlowRepository taskScriptModelRepositry, bool isAutoChoosingStart) {
			var taskControlFlow = _taskControlFlowFactory();

			return _taskEditorFactory(taskId, taskControlFlow, taskScriptModelRepositry, isAutoChoosingStart);
		}

		public ITaskEditor CreateTaskEditorFromTaskDesign(IEntryId taskId, ITaskDesign taskDesign, ITaskFlowRepository taskScriptModelRepositry, bool isAutoChoosingStart) {
			var taskControlFlow = _taskControlFlowFactory();

			var stepEditorDesignMap = new Dictionary<IStep, IStepEditor>();

			foreach (var rawStep in taskDesign.Steps) {
				rawStep.Validate();

				var stepEditor = taskControlFlow.AvailableSteps.Add(taskId, rawStep.Name, rawStep.StepType, taskControlFlow, rawStep.Data, rawStep.EntryId);
				stepEditorDesignMap[rawStep] = stepEditor;

				// Each flagged step is assigned in turn, so when several are flagged the last one
				// wins.
				if (rawStep.IsStart) {
					taskControlFlow.StartStep = stepEditor;
				}
			}

			// Links go through LinkTo, so its rules apply: a non-decision source keeps only its
			// last link, and self-links or links into events throw.
			foreach (var rawLink in taskDesign.StepLinks) {
				taskControlFlow.FlowGraph.LinkTo(stepEditorDesignMap[rawLink.Source], stepEditorDesignMap[rawLink.Target], rawLink.IsElse, rawLink.ConditionScript, rawLink.Name, rawLink.Description, rawLink.CustomData);
			}

			return _taskEditorFactory(taskId, taskControlFlow, taskScriptModelRepositry, isAutoChoosingStart);
		}

		private readonly TaskEditorFactory _taskEditorFactory;
		private readonly TaskControlFlowFactory _taskControlFlowFactory;

	}

}
