/*
 * Specialises the shared subroutine repository for global formulas by supplying the formula scope,
 * the formula entry type and the factory that wraps each raw entry as a formula chunks set.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class GlobalFormulasDataRepository : GlobalSubroutineDataRepository<IGlobalFormulaChunksSet>,
    IGlobalFormulasDataRepository
  {
    public GlobalFormulasDataRepository(IConfigStore configStore, IGlobalsConfigRootLocator rootLocator,
      StoreEdgeFactory storeEdgeFactory, Func<IEntryChunksSet, IGlobalFormulaChunksSet> chunksSetFactory, IEntryIdComparer entryIdComparer)
      : base(configStore, rootLocator, storeEdgeFactory, entryIdComparer)
    {
      // Assigned after the base constructor runs, which is fine because the base reads
      // ChunksSetFactory only later, in ListItems and Load.
      ChunksSetFactory = chunksSetFactory;
    }

    protected override EntryScopeEnum Scope => EntryScopeEnum.GlobalFormula;
    protected override Guid Type => EntryType.ETGUID_GLOBALFORMULACFG;
    protected override Func<IEntryChunksSet, IGlobalFormulaChunksSet> ChunksSetFactory { get; }
  }
}
