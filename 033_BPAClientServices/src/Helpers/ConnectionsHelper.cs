using System;
using System.Collections.Generic;

namespace BPAClientServices.Helpers
{
    /// <summary>
    /// Maps the configuration class id of a tool to the class id its connections are stored
    /// under. Tools that share the connections of another tool are listed in the alias table;
    /// every other id stands for itself.
    /// </summary>
    public static class ConnectionsHelper
    {
        private static readonly Dictionary<Guid, Guid> Aliases = new Dictionary<Guid, Guid>();

        public static Guid Substitute(Guid configGuid)
        {
            return Aliases.TryGetValue(configGuid, out var target) ? target : configGuid;
        }
    }
}
