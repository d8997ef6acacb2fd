/*
 * Runs tool configuration jobs on the COM thread runner. Each job gets a new ToolConfigWrapper for
 * the tool type GUID, which the initializer prepares before the job runs and which is disposed
 * afterwards. The same wrapper is exposed either as configuration services or as import/export
 * services, depending on the overload called.
 */
using IWTYPESLib;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class ToolConfigHostService : IToolConfigHostService
    {
        private readonly IStaThreadRunner _staThreadRunner;
        private readonly IComObjectFactory _objectFactory;
        private readonly IToolConfigInitializer _toolConfigInitializer;
        private readonly Action<Action> _runComThread;

        public ToolConfigHostService(
            IStaThreadRunner staThreadRunner, 
            IToolConfigInitializer toolConfigInitializer, 
            IComObjectFactory objectFactory,
            CoreInfrastructure.Threaded.ComThreadRunner comThreadRunner)
        {
            _staThreadRunner = staThreadRunner;
            _toolConfigInitializer = toolConfigInitializer;
            _objectFactory = objectFactory;
            // Bound to the runner's RunSync, so each job runs synchronously through that runner.
            _runComThread = comThreadRunner.RunSync;
        }

        public void DoConfigJob(Guid type, Action<IAPConfigServices> configJob)
        {
            // The wrapper passed in serves as the IAPConfigServices that the job receives.
            DoToolConfigWrapperJob(type, (c) => configJob(c));
        }

        public void DoConfigJob(Guid type, Action<IAPImportExportServices> configJob)
        {
            DoToolConfigWrapperJob(type, (c) => configJob(c));
        }

        private void DoToolConfigWrapperJob(Guid type, Action<IToolConfigWrapper> configJob)
        {
            _runComThread(() =>
            {
                // The wrapper lives only for this job and is disposed when it finishes or throws.
                using (var toolConfigWrapper = new ToolConfigWrapper(type))
                {
                    _toolConfigInitializer.DoInitializedConfigJob(toolConfigWrapper, (config) => configJob(config));
                }
            });
        }
    }
}
