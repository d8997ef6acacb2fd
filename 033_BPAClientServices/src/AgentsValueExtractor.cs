using BPAClientServices.Interfaces;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices
{
    /// <summary>
    /// Holds the agents container of the session for the main view.
    /// </summary>
    public class AgentsValueExtractor
    {
        private readonly IBpaSession _session;

        public AgentsValueExtractor(IBpaSession session, ISystemContainerItem agents)
        {
            _session = session;
            SystemItem = agents;
        }

        public ISystemContainerItem SystemItem { get; }
    }
}
