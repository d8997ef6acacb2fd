/*
 * Settable property bag for a filter provider's registry description: a display name plus
 * provider, config and runtime guids, with no logic.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Data.RegistryProviderInfo
{
    internal class RegistryFilterProviderInfo : IRegistryFilterProviderInfo
    {
        /// <inheritdoc />
        public string DisplayName { get; set; }

        /// <inheritdoc />
        public Guid ProviderGuid { get; set; }

        /// <inheritdoc />
        public Guid Config { get; set; }

        /// <inheritdoc />
        public Guid Runtime { get; set; }
    }
}
