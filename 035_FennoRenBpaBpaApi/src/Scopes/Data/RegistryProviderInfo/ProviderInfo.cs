using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Data.RegistryProviderInfo
{
    /// <summary>
    /// Holds the display name and the guids read for a registered provider.
    /// </summary>
    internal class ProviderInfo : IRegistryProviderInfo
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

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns an empty string when no display name is set, so callers never get null.
            return DisplayName ?? "";
        }
    }
}
