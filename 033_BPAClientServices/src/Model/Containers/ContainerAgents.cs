/*
 * Shows a session's agents as one container node among system items. Its children are built on
 * demand by wrapping each agent from the underlying API object in an AgentModel. Children cannot
 * be added directly. Agents are removed through a menu command that unregisters the agent via the
 * session and then refreshes the node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Scopes.Agents;

namespace BPAClientServices.Model.Containers
{
    public sealed class ContainerAgents : APIContainerItem, IIconIndexProvider, ISystemMenuItem
    {
        #region Constructor

        public ContainerAgents(IBpaSession session, String displayName, object apiItem, ITaskProcessor taskQueue)
            : base(session, displayName, apiItem, taskQueue)
        {
            // The session is kept so the unregister command can reach the agent registry later; a
            // null session is rejected.
            _session = session ?? throw new ArgumentNullException("session");
        }

        #endregion Constructor

        #region Icon Provider Implementation

        public int IconIndex { get { return 9; } }

        #endregion

        #region API Item Implementation

        #region Base Implementation

        public override EntryID APIID
        {
            get
            {
                // Built fresh on each read, but always with the same scope, type and value, so
                // every instance reports an equal id.
                return new EntryID(EntryScopeEnum.ENTRY_SPECIAL_ENTRY, EntryType.ETGUID_FOLDER, 0u);
            }
        }

        #region Container Item Implementation
        public override ISystemItem AddChildItem(IAPIItem itemContainer)
        {
            throw new NotSupportedException();
        }

        public override IList<ISystemItem> GetChildItems()
        {
            var items = new List<ISystemItem>();

            // The wrapped API object itself is enumerated as the agent list; each call returns a
            // new list with one model per agent, in enumeration order.
            var agents = APIItem as IEnumerable<IAgent>;
            foreach (var agent in agents)
                items.Add(new AgentModel(agent));

            return items;
        }

        #endregion
        #endregion
        #region Base Implementation Overrides

        protected override object GetMergeKey(IAPIItem item)
        {
            // Children are matched by their API id when merged, so two items with equal ids count
            // as the same child.
            return item.APIID;
        }

        #endregion
        #region System Item Menu Implementation

        public ICommand CmdUnregisterAgent
        {
            get
            {
                // Each read of the property creates a new command; its parameter is the agent
                // model to remove.
                return new RelayCommand<AgentModel>(agent =>
                {
                    _session.Agents.Unregister(agent.APIID);
                    // Refreshes after unregistering so the child list is re-read without the
                    // removed agent.
                    Refresh();
                });
            }
        }
        #endregion

        #endregion
    }
}
