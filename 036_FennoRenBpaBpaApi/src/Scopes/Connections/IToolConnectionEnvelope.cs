/*
 * Wraps a connection with its provider's Guid and name.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    public interface IToolConnectionEnvelope
    {
        Guid ProviderGuid { get; set; }

        String ProviderName { get; set; }

        IToolConnection Connection { get; set; }
    }
}
