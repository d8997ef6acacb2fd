/*
 * Checks a task's control flow in two passes. The first pass looks for decisions without outgoing
 * links, and the second looks for inputs fed from steps outside the task. On a failure it either
 * throws the matching exception or returns false, depending on throwFlowErrors, and it returns
 * true when both passes succeed.
 */
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
	internal class ControlFlowValidator : IControlFlowValidator
	{
		private readonly DecisionWithoutAnyBranchExceptionFactory _decisionWithoutAnyExceptionFactory;
		private readonly DecisionOnlyTaskExceptionFactory _decisionOnlyTaskExceptionFactory;
		private readonly IEntryIdComparer _entryIdComparer;

		public ControlFlowValidator(
			DecisionWithoutAnyBranchExceptionFactory decisionWithoutAnyExceptionFactory, DecisionOnlyTaskExceptionFactory decisionOnlyTaskExceptionFactory,
			IEntryIdComparer entryIdComparer)
		{
			_decisionWithoutAnyExceptionFactory = decisionWithoutAnyExceptionFactory;
			_decisionOnlyTaskExceptionFactory = decisionOnlyTaskExceptionFactory;
			_entryIdComparer = entryIdComparer;
		}

		public bool ThrowIfInvalid(ITaskControlFlow controlFlow, bool throwFlowErrors)
		{
			// An empty decision is the first decision editor that has a design location, is in
			// server scope and has no outgoing links.
			var emptyDecision = controlFlow.AvailableSteps.OfType<IDecisionStepEditor>()
				.Where(s =>s.DesignLocation.HasValue && s.ToolType.Scope == EntryScopeEnum.ESCOPE_SERVER && s.LinksOut.Count() == 0)
				.FirstOrDefault();
			// Example: if the task's only step is such a decision, this throws the decision-only
			// exception when throwing; with throwFlowErrors false it falls through to the next
			// check and returns false.
			if (throwFlowErrors && emptyDecision is object && controlFlow.AvailableSteps.Count() == 1)
			{
				throw _decisionOnlyTaskExceptionFactory();
			}

			if (emptyDecision is object)
			{
				if (throwFlowErrors)
				{
					throw _decisionWithoutAnyExceptionFactory(emptyDecision);
				}
				else 
				{
					return false;
				}
			}

			var availableSteps = controlFlow.AvailableSteps;
			// Entry ids go into a set built with the supplied comparer, so any input mapping whose
			// source step is not in this task is found; the first such mapping decides the result.
			var actionByEntryId = availableSteps.Select(e => e.EntryId).ToHashSet(_entryIdComparer);
			foreach (var step in availableSteps)
			{
				var mapping = step.GetInputRuntimeParameters().FirstOrDefault(e => !actionByEntryId.Contains(e.Source.StepId));
				if (mapping is object)
				{
					if (throwFlowErrors)
					{
						throw new MissingStepInputException(mapping.Source.StepId, mapping.Source.ActionName, mapping.Target.ActionName);
					}
					else
					{
						return false;
					}
				}
			}

			return true;
		}
	}
}
