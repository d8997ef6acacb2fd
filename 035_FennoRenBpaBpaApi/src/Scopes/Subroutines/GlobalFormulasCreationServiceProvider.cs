/*
 * Builds the creation service for global formulas once, in the constructor, by passing the formula
 * scope, the formula entry type, the object factory and a default-data factory to the injected
 * service factory.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class GlobalFormulasCreationServiceProvider : IGlobalFormulaCreationServiceProvider
  {
    public GlobalFormulasCreationServiceProvider(SubroutineCreationServicFactory<IGlobalFormula,
      IGlobalFormulaChunksSet> creationSerivceFactory,
      Func<IStoreEdgeId, IGlobalFormulaChunksSet, IGlobalFormula> objectFactory,
      NewFormulaDefaultDataFactoryFactory newDataFactoryFactory)
    {
      // The callback given to the default-data factory is empty, so it adds no formula-specific
      // defaults of its own.
      Service = creationSerivceFactory(EntryScopeEnum.GlobalFormula, EntryType.ETGUID_GLOBALFORMULACFG,
        objectFactory, newDataFactoryFactory(_ => { }));
    }

    public IGlobalSubroutineCreationService<IGlobalFormula, IGlobalFormulaChunksSet> Service { get; }
  }
}
