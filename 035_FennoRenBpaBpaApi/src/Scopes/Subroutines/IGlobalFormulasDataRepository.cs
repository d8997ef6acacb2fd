using System;
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IGlobalFormulasDataRepository
    {
    }
}
