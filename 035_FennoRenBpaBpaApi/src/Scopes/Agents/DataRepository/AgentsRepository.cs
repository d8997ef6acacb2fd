/*
 * Lists stored event agents by their fixed type guid and unregisters them through the agent
 * registrar, which also receives the session.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Agents.DataRepository
{
    internal class AgentsRepository : IAgentsRepository
    {
        readonly static System.Guid ETGUID_EVENTAGENT = new System.Guid("FCDE15AC-F8AD-4925-9804-0C781571232C");

        private IAgentRegistrar _registrar;
        private IConfigStore _configStore;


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
                // The as cast yields null when the session is not an IInternalBpaSession, and the
                // registrar then gets null.
                _registrar.Session = _session as IInternalBpaSession;
            }
        }


        public void UnregisterAgent(IEntryId agentId)
        {

            // The managed id maps field by field onto the native id: Scope is cast to the native
            // entry type enum, Id becomes dwSeqID and Type becomes guidEntryType. The two text
            // arguments below are passed empty.
            var cpentry_id = new IWENTRYID_DOMAIN()
            {
                etEntryType = (ENTRYTYPE_DOMAIN)agentId.Scope,
                dwSeqID = agentId.Id,
                guidEntryType = agentId.Type
            };

            _registrar.UnRegisterAgent(cpentry_id, "", "");
        }
        public AgentsRepository(IConfigStore configStore, IAgentRegistrar registrar)
        {
            _registrar = registrar;
            _configStore = configStore;
        }

        public IEnumerable<IEntryChunksSetWithId> ListItems()
        {
            return _configStore.ListItemsByType(ETGUID_EVENTAGENT);
        }


    }
}
