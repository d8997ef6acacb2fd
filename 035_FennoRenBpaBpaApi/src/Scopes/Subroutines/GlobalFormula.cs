/*
 * Formula variant of the global subroutine: the base class handles editing, loading, saving and
 * deleting, and validation checks the stored Body exactly as it is.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class GlobalFormula : GlobalSubroutine<IGlobalFormulaChunksSet>, IGlobalFormula
  {
    public GlobalFormula(IStoreEdgeId storeEdgeId, IGlobalFormulaChunksSet chunksSet,
      IGlobalFormulasDataRepository repository, IConfigStoreEntryOrigin entryOrigin, IVbsValidator vbsValidator)
      : base(storeEdgeId, chunksSet, repository, entryOrigin, vbsValidator){}

    protected override string GetBodyForValidation()
    {
      return Body;
    }
  }
}
