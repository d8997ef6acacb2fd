/*
 * Creates subroutine objects of type TObject in two ways: new in memory under a name, or from an
 * existing global subroutine under a target name.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  using FennoRen.Shared.Types;
  using System.ComponentModel.Composition;

  internal interface IGlobalSubroutineCreationService<TObject, TChunksSet> where TObject : ISubroutine
  {
    TObject CreateNewInMemory(string name);

    TObject CreateFromSubroutine(string targetName, IGlobalSubroutine sourceSubroutine);
  }
}
