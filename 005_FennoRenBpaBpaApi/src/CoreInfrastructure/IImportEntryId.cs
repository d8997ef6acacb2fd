using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IImportEntryId
    {
        Guid Type { get; }
        int Id { get; }
        int Scope { get; }
    }
}
