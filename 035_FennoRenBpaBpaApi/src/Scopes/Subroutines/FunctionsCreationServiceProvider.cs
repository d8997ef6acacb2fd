/*
 * Builds the creation service for global functions once, binding it to the global-function scope
 * and entry type, the given object factory and a default-data factory.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class FunctionsCreationServiceProvider : IFunctionsCreationServiceProvider
    {
        public FunctionsCreationServiceProvider(
            SubroutineCreationServicFactory<IGlobalFunction, IGlobalFunctionChunksSet> creationSerivceFactory,
            Func<IStoreEdgeId, IGlobalFunctionChunksSet, IGlobalFunction> objectFactory,
            NewFunctionDefaultDataFactoryFactory newDataFactoryFactory
            )
        {
            // The empty customization leaves new chunk sets exactly as the empty factory makes
            // them.
            Service = creationSerivceFactory(EntryScopeEnum.ESGlobalFunction,
                EntryType.ETGUID_GLOBALFUNCTIONCFG,
                objectFactory,
                newDataFactoryFactory(_ => { })
            );
        }

        public IGlobalSubroutineCreationService<IGlobalFunction, IGlobalFunctionChunksSet> Service { get; }
    }
}
