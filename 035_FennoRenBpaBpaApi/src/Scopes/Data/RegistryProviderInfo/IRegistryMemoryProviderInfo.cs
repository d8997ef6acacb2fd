/*
 * Holds a memory provider's display name, provider GUID and its Config, Runtime, Global and User
 * GUIDs, all settable, on top of both provider-info base interfaces.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Data.RegistryProviderInfo;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IRegistryMemoryProviderInfo : global::FennoRen.Bpa.BpaApi.IProviderInfoBase, global::FennoRen.Bpa.BpaApi.IProviderInfoBaseGlobal
    {
        string DisplayName { get; set; }
        Guid ProviderGuid { get; set; }
        Guid Config { get; set; }
        Guid Runtime { get; set; }
        Guid Global { get; set; }
        Guid User { get; set; }
    }
}
