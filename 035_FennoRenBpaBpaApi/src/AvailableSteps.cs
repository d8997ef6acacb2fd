/*
 * Keeps the editable steps of one task. Add and AddDecision validate the name, build a step editor
 * through the matching factory, and give it a fresh store id from the generator when none is
 * passed. They then append it to the unique-names list, which enumeration and Remove also use. A
 * step counts as a decision by comparing its type with the well-known Decision type, so every
 * decision step goes through the decision factory.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Scopes;
using FennoRen.Bpa.BpaApi.Scopes.Steps;
using static FennoRen.Bpa.BpaApi.StepEditorExceptions;

namespace FennoRen.Bpa.BpaApi
{
	internal class AvailableSteps : IAvailableStepsList
	{
		private readonly IUniqueNamesList _availableSteps;
		private readonly StepEditorFactory _stepEditorFactory;
		private readonly DecisionStepEditorFactory _decisionStepEditorFactory;
		private readonly IEntryIdGenerator _entryIdGenerator;
		private readonly IWellKnownStepTypes _wellKnownStepTypes;
		private readonly INamingPolicy _namingPolicy;

        public AvailableSteps(
			StepEditorFactory stepEditorFactory,
			DecisionStepEditorFactory decisionStepEditorFactory,
			IEntryIdGenerator entryIdGenerator,
			IWellKnownStepTypes wellKnownStepTypes,
			IUniqueNamesList availableSteps,
			INamingPolicy namingPolicy)
		{
			_stepEditorFactory = stepEditorFactory;
			_decisionStepEditorFactory = decisionStepEditorFactory;
			_entryIdGenerator = entryIdGenerator;
			_wellKnownStepTypes = wellKnownStepTypes;
			_availableSteps = availableSteps;
			_namingPolicy = namingPolicy;
		}

		public IInternalStepEditor Add(IEntryId taskId, string name, IStepType stepType, ITaskControlFlow controlFlow, IEntryChunksSet stepData, IEntryId entryId = null)
		{
			// Name validation runs before the type check, so an invalid name throws before any
			// editor or entry id is created; AddDecision repeats the check because it is also
			// public.
			_namingPolicy.ValidateName(name);
			
			if (stepType == _wellKnownStepTypes.Decision)
			{
				return AddDecision(taskId, name, controlFlow, stepData, entryId);
			}

			return AddNonDecisionStep(taskId, name, stepType, controlFlow, stepData, entryId);
		}

		public IDecisionStepEditorTaskContextAware AddDecision(
			IEntryId taskId, string name, ITaskControlFlow controlFlow, IEntryChunksSet stepData, IEntryId entryId = null)
		{
			_namingPolicy.ValidateName(name);
			var decisionStepType = _wellKnownStepTypes.Decision;
			var stepEditor = _decisionStepEditorFactory(
				taskId, 
				name, 
				decisionStepType, 
				controlFlow, 
				stepData,
				entryId ?? _entryIdGenerator.NextStoreId(decisionStepType.Scope, decisionStepType.Type));
			// The editor is stored only after the factory returns, so a failing factory leaves the
			// list unchanged.
			_availableSteps.Add(stepEditor);
			return stepEditor;
		}

		public void Remove(IStepEditor stepEditor)
		{
            // The cast requires an editor of the internal interface, such as those created by Add;
            // any other IStepEditor throws InvalidCastException.
            _availableSteps.Remove((IInternalStepEditor)stepEditor);
		}

		private IInternalStepEditor AddNonDecisionStep(
			IEntryId taskId, 
			string name, 
			IStepType stepType, 
			ITaskControlFlow controlFlow, 
			IEntryChunksSet stepData,
			IEntryId entryId = null)
		{
			// No name validation here: this private path is only reached through Add, which has
			// already checked the name.
			var stepEditor = _stepEditorFactory(
				taskId, 
				name, 
				stepType, 
				controlFlow, 
				stepData,
				entryId ?? _entryIdGenerator.NextStoreId(stepType.Scope, stepType.Type));
			_availableSteps.Add(stepEditor);
			return stepEditor;
		}

		public IEnumerator<IInternalStepEditor> GetEnumerator() => _availableSteps.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
