/*
 * Settable property bag for a memory provider's registry description: a display name plus
 * provider, config, runtime, global and user guids, with no behaviour beyond storing them.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Data.RegistryProviderInfo
{
    internal class RegistryMemoryProviderInfo : IRegistryMemoryProviderInfo
    {
        /// <inheritdoc />
        public string DisplayName { get; set; }

        /// <inheritdoc />
        public Guid ProviderGuid { get; set; }

        /// <inheritdoc />
        public Guid Config { get; set; }

        /// <inheritdoc />
        public Guid Runtime { get; set; }

        /// <inheritdoc />
        public Guid Global { get; set; }

        /// <inheritdoc />
        public Guid User { get; set; }
    }
}
