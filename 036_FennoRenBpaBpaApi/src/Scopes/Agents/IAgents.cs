/*
 * Lists agents for a settable session and unregisters one by entry id.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Agents
{
    public interface IAgents
    {
        IBpaSession Session { get; set; }

        IEnumerable<IAgent> All();

        void Unregister(IEntryId id);
    }
}
