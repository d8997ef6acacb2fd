using System;
using FennoRen.Bpa.BpaApi.Scopes.Data.RegistryProviderInfo;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IRegistryProviderInfo
    {
        string DisplayName { get; set; }
        Guid ProviderGuid { get; set; }
        Guid Config { get; set; }
        Guid Runtime { get; set; }
        Guid Global { get; set; }
        Guid User { get; set; }
    }
}
