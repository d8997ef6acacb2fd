/*
 * Fixes the new-subroutine default data factory to global function chunk sets; it declares nothing
 * of its own.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

namespace FennoRen.Bpa.BpaApi
{
    internal interface INewFunctionDefaultDataFactory : global::FennoRen.Bpa.BpaApi.Scopes.Subroutines.INewSubroutineDefaultDataFactory<global::FennoRen.Bpa.BpaApi.IGlobalFunctionChunksSet>
    {
    }
}
