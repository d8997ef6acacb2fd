/*
 * Identifies a connection by a local key within a Guid scope, plus a read-only key.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface IToolConnectionId
    {
        Guid LocalKeyScope { get; }

        string LocalKey { get; set; }

        string Key { get; }
    }
}
