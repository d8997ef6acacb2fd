/*
 * Builds the default chunk set for a new subroutine with the given name.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal interface INewSubroutineDefaultDataFactory<TChunksSet> where TChunksSet : IGlobalSubroutineChunksSet
  {
    TChunksSet NewDefaultData(string name);
  }

}
