/*
 * Builds the config data for a step from its task ID, step ID and chunk set, then runs the
 * caller's job with a tool config chosen by step kind: the decision config for decision-scope
 * steps and the non-decision config for every other step.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class ToolConfigFactory : IToolConfigFactory
    {
        private readonly NonDecisionToolConfigFactory _defaultToolConfigFactory;
        private readonly DecisionToolConfigFactory _decisionToolConfigFactory;
        private readonly ToolConfigDataFactory _toolConfigDataFactory;
        private readonly IInternalStepTypes _stepTypes;

        public ToolConfigFactory(
            NonDecisionToolConfigFactory defaultToolConfigFactory,
            DecisionToolConfigFactory decisionToolConfigFactory,
            ToolConfigDataFactory toolConfigDataFactory,
            IInternalStepTypes stepTypes)
        {
            _stepTypes = stepTypes;
            _defaultToolConfigFactory = defaultToolConfigFactory;
            _decisionToolConfigFactory = decisionToolConfigFactory;
            _toolConfigDataFactory = toolConfigDataFactory;
        }

        public void NewToolConfig(IEntryId taskId, IEntryId stepId, IEntryChunksSet stepData, Action<IToolConfig, IToolConfigData> configJob)
        {
            IToolConfigData toolConfigData = _toolConfigDataFactory(taskId, stepId, stepData);
            // The job also receives the config data, so after it returns the caller can read
            // StepData, which the config may have replaced.
            NewToolConfig(toolConfigData, (toolConfig) => configJob(toolConfig, toolConfigData));
        }

        private void NewToolConfig(IToolConfigData toolConfigData, Action<IToolConfig> configJob)
        {
            // Decision steps are picked by entry scope alone, before the tool type is looked at.
            if (toolConfigData.StepId.Scope == EntryScopeEnum.ESE_DECISION)
            {
                configJob(_decisionToolConfigFactory(toolConfigData));
                return;
            }
            else
            {
                var stepType = _stepTypes.StepTypeWellKnownFromGuid(toolConfigData.StepId.Type);
            }

            configJob(_defaultToolConfigFactory(toolConfigData));
        }
    }
}
