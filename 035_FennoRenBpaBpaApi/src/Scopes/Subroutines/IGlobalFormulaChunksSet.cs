/*
 * A global formula's chunk set; it adds nothing to IGlobalSubroutineChunksSet.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IGlobalFormulaChunksSet : IGlobalSubroutineChunksSet
    {
    }
}
