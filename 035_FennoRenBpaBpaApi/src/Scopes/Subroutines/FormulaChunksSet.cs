/*
 * Binds the generic subroutine chunk wrapper to the TASKFORMULA native structure, which is stored
 * under the "SFRM" chunk.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class FormulaChunksSet : GlobalSubroutineChunksSet<TASKFORMULA>, IGlobalFormulaChunksSet
  {
    public FormulaChunksSet(IEntryChunksSet chunksSet, IByteConvertionService byteConversionService) :
      base(chunksSet, byteConversionService, "SFRM"){}
  }
}
