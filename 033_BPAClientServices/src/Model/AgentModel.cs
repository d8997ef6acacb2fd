/*
 * Wraps an API agent so it can be listed as a system item with an icon. Name, machine name and
 * entry ID are read from the wrapped agent each time they are accessed, and the type string is
 * passed through the language translator. IsBusy and BusyStage are only stored here and are never
 * sent to the agent.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Modules;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi.Scopes.Agents;

namespace BPAClientServices.Model
{
    public class AgentModel : ISystemItem, IIconIndexProvider
    {
        IAgent _apiAgent = null;

        public AgentModel(IAgent apiAgent)
        {
            _apiAgent = apiAgent;
        }

        public string Name
        {
            get
            {
                return _apiAgent.Name;
            }
        }

        public string MachineName
        {
            get
            {
                return _apiAgent.MachineName;
            }
        }

        public string Type
        {
            get
            {
                return UIExtensions.Language.TranslateHashString(_apiAgent.Type);
            }
        }

        public bool IsBusy { get; set; }

        public string BusyStage { get; set; }

        public string DisplayName
        {
            get 
            {
                return Name;
            }
            // The setter ignores its value, so the display name always follows the agent's name.
            set
            {

            }
        }

        public object APIItem
        {
            get
            {
                return _apiAgent;
            }

            set
            {
                // Anything that is not an IAgent is stored as null, after which reading Name,
                // MachineName, Type or APIID throws.
                _apiAgent = value as IAgent;
            }
        }

        public EntryID APIID
        {
            get
            {
                return new EntryID(_apiAgent.EntryId);
            }
        }

        public int IconIndex
        {
            get
            {
                return (int)eModuleIconIndex.agent;
            }
        }
    }
}
