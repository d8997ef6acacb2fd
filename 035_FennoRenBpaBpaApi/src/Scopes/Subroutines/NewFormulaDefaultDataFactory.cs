/*
 * Adapts the formula empty chunk-set factory to the plain delegate the base takes, passing the
 * customization hook and clock through unchanged.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class NewFormulaDefaultDataFactory : NewSubroutineDefaultDataFactory<IGlobalFormulaChunksSet>, INewFormulaDefaultDataFactory
    {
        public NewFormulaDefaultDataFactory(FormulaChunksSetFactory emptyChunksSetFactory, Action<IGlobalFormulaChunksSet> customizeNewChunksSet, ICurrentTime currentTime)
            : base(() => emptyChunksSetFactory(), customizeNewChunksSet, currentTime)
        {
        }
    }
}
