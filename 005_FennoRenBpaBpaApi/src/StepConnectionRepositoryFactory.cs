/*
 * Creates the step connection repository for a provider Guid by choosing among ITSDK-based,
 * managed and native tool implementations. The constructor only builds a delegate. Nothing is
 * looked up or created until NewConnectionRepository runs it, and each call runs the lookup again.
 */
using System;
using FennoRen.Bpa.BpaApi.Common.Infrastructure;
using FennoRen.Bpa.BpaApi.Domain;
using FennoRen.Bpa.BpaApi.Interfaces;
using FennoRen.Bpa.BpaApi.NativeServices;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi
{
    class StepConnectionRepositoryFactory : IStepConnectionRepositoryFactory
    {
        public StepConnectionRepositoryFactory(
            IToolObjectFactoryProvider toolObjectActivator, 
            ManagedStepConnectionRepositoryFactory managedStepConnectionRepositoryFactory, 
            NativeStepConnectionRepositoryFactory nativeStepConnectionRepositoryFactory, 
            ItsdkBasedConnectionRepositoryFactory itsdkBasedConnectionRepositoryFactory,
            IEmptyStepConnectionRepository emptyStepConnectionRepository,
            IRalvanoToolConnectionHeaderFactory ralvanoToolConnectionHeaderFactory, 
            IProviderLookup providerLookup, 
            IProviderTypeDetector providerTypeDetector,
            StepConnectionRepositoryScopeGuardFactory stepConnectionRepositoryScopeGuardFactory)
        {
            // The lookup receives two functions: one that builds a repository from the resolved
            // tool Guid, and one that returns the shared empty repository as the alternative
            // result.
            _newConnectionRepository =
                (providerAnyClassGuid) =>
                providerLookup.DoGlobalGuidJob<IToolStepConnectionRepository>(providerAnyClassGuid,
                    toolGuid => {
                        var toolGuidVal = toolGuid.Global;

                        var toolObject = toolObjectActivator.GetObject(toolGuidVal);
                        IToolStepConnectionRepository newConnectionRepository = null;
                        // The ITSDK check comes first, so a provider it accepts takes that path
                        // even if the tool is also managed; on that path the activated tool object
                        // is used only for its assembly path.
                        if (providerTypeDetector.IsItsdkBasedProvider(toolGuidVal))
                        {
                            newConnectionRepository = itsdkBasedConnectionRepositoryFactory(toolObject.AssemblyPath, toolGuidVal);
                        }
                        else if (toolObject.IsManagedTool)
                        {
                            var mngConnectionRepository = toolObject.NewToolObject<IManagedToolStepConnectionRepository>();

                            // Managed and native repositories get the shared header factory
                            // injected before they are wrapped.
                            mngConnectionRepository.InjectedToolConnectionHeaderFactory = ralvanoToolConnectionHeaderFactory;

                            newConnectionRepository = managedStepConnectionRepositoryFactory(mngConnectionRepository, toolObject.AssemblyPath);
                        }
                        else
                        {
                            var nativeConnectionRepository = toolObject.NewToolObject<INativeToolStepConnectionRepository>();

                            nativeConnectionRepository.InjectedToolConnectionHeaderFactory = ralvanoToolConnectionHeaderFactory;


                            newConnectionRepository = nativeStepConnectionRepositoryFactory(nativeConnectionRepository);
                        }

                        // Every built repository is wrapped in a scope guard keyed by the Guid the
                        // caller passed, not by the resolved global tool Guid.
                        return stepConnectionRepositoryScopeGuardFactory(providerAnyClassGuid, newConnectionRepository);
                    },
                    () => emptyStepConnectionRepository
                    );
        }


        public IToolStepConnectionRepository NewConnectionRepository(Guid providerAnyClassGuid)
        {
            return _newConnectionRepository(providerAnyClassGuid);
        }

        readonly Func<Guid, IToolStepConnectionRepository> _newConnectionRepository;
    }
}
