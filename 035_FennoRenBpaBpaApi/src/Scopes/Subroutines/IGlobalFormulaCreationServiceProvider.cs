/*
 * Exposes the creation service that builds global formulas from formula chunk sets.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  using System.ComponentModel.Composition;

  internal interface IGlobalFormulaCreationServiceProvider
  {
    IGlobalSubroutineCreationService<IGlobalFormula, IGlobalFormulaChunksSet> Service { get; }
  }
}
