/*
 * Settable property bag describing an event provider from the registry: a display name plus
 * provider, config, global and redirect guids, with no logic of its own.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Data.RegistryProviderInfo
{
    internal class RegistryEventProviderInfo : IRegistryEventProviderInfo
    {
        /// <inheritdoc />
        public string DisplayName { get; set; }

        /// <inheritdoc />
        public Guid ProviderGuid { get; set; }

        /// <inheritdoc />
        public Guid Config { get; set; }

        /// <inheritdoc />
        public Guid Global { get; set; }

        /// <inheritdoc />
        public Guid Redirect { get; set; }
    }
}
