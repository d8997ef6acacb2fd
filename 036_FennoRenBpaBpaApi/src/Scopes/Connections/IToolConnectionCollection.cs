/*
 * Finds the connections for one provider Guid or for all, each wrapped with its provider. It also
 * gets a tool's global repository and creates a connection in a Guid scope, with or without
 * settings.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    using System;
    using System.Collections.Generic;

    public interface IToolConnectionCollection
    {
        IEnumerable<IToolConnectionEnvelope> GetConnectionsForProvider(Guid toolConfigGuid);

        IEnumerable<IToolConnectionEnvelope> GetAllConnections();

        IGlobalConnectionRepository GetGlobalConnectionRepositoryForTool(Guid toolConfigGuid);

        IToolConnection NewConnection(Guid scope, Object settings);
        
        IToolConnection NewConnection(Guid scope);
    }
}
