/*
 * Creates ToolConnections for a config GUID, passing it two lazy checks. The checks query the
 * session's tool connection XMLs only when invoked.
 */
using BPAClientServices.Extensions;
using BPAClientServices.Helpers;
using BPAClientServices.Model;
using FennoRen.Bpa.BpaApi;
using System;

namespace BPAClientServices
{
    public class ToolConnectionsFactory : IToolConnectionsFactory
    {
        private readonly IBpaSession _session;

        public ToolConnectionsFactory(IBpaSession session)
        {
            _session = session;
        }

        public ToolConnections Create(Guid configGuid)
        {
            // The GUID is substituted once here. The provider-support check substitutes the result
            // a second time before querying, while the connection check uses it as it stands.
            Guid substitutedGuid = ConnectionsHelper.Substitute(configGuid);

            return new ToolConnections(
                () => _session.ToolConnectionXmls.IsProviderSupported(ConnectionsHelper.Substitute(substitutedGuid)),
                () => _session.ToolConnectionXmls.HasAnyConnection(substitutedGuid));
        }
    }
}
