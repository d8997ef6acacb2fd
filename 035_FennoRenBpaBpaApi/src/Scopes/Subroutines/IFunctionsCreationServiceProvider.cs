/*
 * Exposes the creation service that builds global functions from function chunk sets.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  using System.ComponentModel.Composition;

  internal interface IFunctionsCreationServiceProvider
  {
    IGlobalSubroutineCreationService<IGlobalFunction, IGlobalFunctionChunksSet> Service { get; }
  }
}
