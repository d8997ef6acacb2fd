/*
 * A global function's chunk set, which also carries function parameters.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IGlobalFunctionChunksSet : IGlobalSubroutineChunksSet, global::FennoRen.Bpa.BpaApi.IFunctionParameters
    {
        /// <summary>
        /// The parameters are read and replaced as one whole native array.
        /// </summary>
        FUNCTIONPARAMETER_DOMAIN[] Parameters { get; set; }
    }
}
