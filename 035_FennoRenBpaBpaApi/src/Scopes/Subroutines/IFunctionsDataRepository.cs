/*
 * Fixes the generic global subroutine data repository to IGlobalFunctionChunksSet, which gives the
 * function repository its own interface type without adding members.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;
using SolutionLib.DataModel;
using SolutionLib.Logics.Models;
using SolutionLib.Logics;
using SolutionLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IFunctionsDataRepository : global::FennoRen.Bpa.BpaApi.Scopes.Subroutines.IGlobalSubroutineDataRepository<global::FennoRen.Bpa.BpaApi.IGlobalFunctionChunksSet>
    {
    }
}
