/*
 * Holds the session and application wrapper once and supplies them to each LegacyToolStepConfig it
 * builds, so callers pass only the per-step arguments.
 */
using BPAClientServices.Model.Containers;
using BPAClientServices.Wrappers;
using FennoRen.Bpa.BpaApi;
using System;

namespace BPAClientServices.Model
{
    public class LegacyToolStepConfigFactory
    {
        private readonly IBpaSession _session;
        private readonly IApplicationWrapper _applicationWrapper;

        public LegacyToolStepConfigFactory(IBpaSession session, IApplicationWrapper applicationWrapper)
        {
            _session = session;
            _applicationWrapper = applicationWrapper;
        }

        /// <summary>
        /// Construction may add a step to taskEditor. If it fails or the user cancels, that step is
        /// removed and the exception, such as OperationCanceledException, propagates.
        /// </summary>
        public LegacyToolStepConfig Create(string name, ContainerTask task, IStepEditor step, ITaskEditor taskEditor, IToolModule toolModule, IToolModuleBase toolModuleBase, Action globalConfigChanged, Action onChanged)
        {
            return new LegacyToolStepConfig(name, task, step, taskEditor, toolModule, toolModuleBase, globalConfigChanged, onChanged, _session, _applicationWrapper);
        }
    }
}
