/*
 * Holds the data read for one provider registry entry, plus a simple icon store keyed by provider
 * GUID. ProviderRegistryData is immutable, and each of its CLSIDs is fixed at construction. When
 * RegistryProviders builds it, a CLSID missing from the registry becomes Guid.Empty.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BPAClientServices.Extensions;

namespace BPAClientServices
{
    public class ProviderRegistryData
    {
        public ProviderRegistryData(string displayName,
            Guid providerGlobalClsid, Guid providerConfigClsid,
            Guid providerRuntimeClsid, Guid providerUserClsid)
        {
            this.DisplayName = displayName;
            this.ProviderGlobalCLSID = providerGlobalClsid;
            this.ProviderConfigCLSID = providerConfigClsid;
            this.ProviderRuntimeCLSID = providerRuntimeClsid;
            this.ProviderUserCLSID = providerUserClsid;
        }

        public string DisplayName { get; }
        public Guid ProviderGlobalCLSID { get; }
        public Guid ProviderConfigCLSID { get; }
        public Guid ProviderRuntimeCLSID { get; }
        public Guid ProviderUserCLSID { get; }
    }

    public class ProvidersIcons
    {
        private readonly Dictionary<Guid, object> _icons = new Dictionary<Guid, object>();

        /// <summary>
        /// Put overwrites any icon already stored for the same GUID, so the last value put wins.
        /// </summary>
        public void Put(Guid guid, object icon)
        {
            _icons[guid] = icon;
        }

        public object Get(Guid guid)
        {
            // Returns null for a GUID that was never put, so callers must handle a missing icon.
            return _icons.TryGetValue(guid, out var icon) ? icon : null;
        }
    }
}
