/*
 * Fixes the new-subroutine default data factory to global formula chunk sets and adds no members.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

namespace FennoRen.Bpa.BpaApi
{
    internal interface INewFormulaDefaultDataFactory : global::FennoRen.Bpa.BpaApi.Scopes.Subroutines.INewSubroutineDefaultDataFactory<global::FennoRen.Bpa.BpaApi.IGlobalFormulaChunksSet>
    {
    }
}
