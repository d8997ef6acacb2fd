/*
 * Agent list front end over the agents repository. Setting Session also hands the session to the
 * repository, which passes it on to its registrar.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Agents
{
    internal class Agents : IAgents
    {

        private DataRepository.IAgentsRepository _agentsRepository;

        public Agents(DataRepository.IAgentsRepository agentsRepository)
        {
            _agentsRepository = agentsRepository;
        }

        private IBpaSession _session;
        public IBpaSession Session
        {
            get
            {
                return _session;
            }
            set
            {
                _session = value;
                _agentsRepository.Session = _session;
            }
        }


        /// <summary>
        /// Runs lazily: the repository is queried only when the result is enumerated, and again on
        /// each enumeration, with each entry wrapped in a new Agent.
        /// </summary>
        public IEnumerable<IAgent> All()
        {
            foreach (var entry in _agentsRepository.ListItems())
            {
                yield return new Agent(entry);
            }
        }

        public void Unregister(IEntryId id)
        {
            _agentsRepository.UnregisterAgent(id);
        }

    }
}
