/*
 * Mutable record that pairs a connection with the provider it came from, identified by GUID and
 * name. All three properties can be replaced after construction.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    using System;

    internal class ToolConnectionEnvelope : IToolConnectionEnvelope
    {
        public ToolConnectionEnvelope(Guid providerGuid, string providerName, IToolConnection connection)
        {
            this.ProviderGuid = providerGuid;
            this.ProviderName = providerName;
            this.Connection = connection;
        }

        public IToolConnection Connection { get; set; }

        public string ProviderName { get; set; }
        public Guid ProviderGuid { get; set; }
    }
}
