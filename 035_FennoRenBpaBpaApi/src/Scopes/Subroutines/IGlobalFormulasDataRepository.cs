/*
 * Fixes the global subroutine data repository to formula chunk sets and adds no members.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IGlobalFormulasDataRepository : global::FennoRen.Bpa.BpaApi.Scopes.Subroutines.IGlobalSubroutineDataRepository<global::FennoRen.Bpa.BpaApi.IGlobalFormulaChunksSet>
    {
    }
}
