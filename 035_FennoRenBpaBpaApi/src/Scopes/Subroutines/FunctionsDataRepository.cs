/*
 * Narrows the generic global subroutine repository to global functions by supplying the scope, the
 * entry type and the factory that wraps raw entry chunks as function chunk sets.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;
using SolutionLib;
using SolutionLib.DataModel;
using SolutionLib.Logics;
using SolutionLib.Logics.Models;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class FunctionsDataRepository : GlobalSubroutineDataRepository<IGlobalFunctionChunksSet>, IFunctionsDataRepository
    {
        public FunctionsDataRepository(
            IConfigStore configStore, 
            IGlobalsConfigRootLocator rootLocator, 
            StoreEdgeFactory storeEdgeFactory,
            Func<IEntryChunksSet, IGlobalFunctionChunksSet> chunksSetFactory,
            IEntryIdComparer entryIdComparer
        )
            : base(configStore, rootLocator, storeEdgeFactory, entryIdComparer)
        {
            // Assigned only after the base constructor returns, so during base construction this
            // property still reads null.
            ChunksSetFactory = chunksSetFactory;
        }

        protected override EntryScopeEnum Scope => EntryScopeEnum.ESGlobalFunction;

        protected override Guid Type => EntryType.ETGUID_GLOBALFUNCTIONCFG;

        protected override Func<IEntryChunksSet, IGlobalFunctionChunksSet> ChunksSetFactory { get; }
    }
}
