/*
 * Defines the client add-in component, binding Storage and OperationFlow to the shared component
 * base and registering its modules.
 */
using System.Collections.Generic;

using MeltaTor.AddIns.ClientAddIn.Modules.Client;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

using IClientStorage = MeltaTor.AddIns.ClientAddIn.Modules.Client.IClientStorage;
using IPreRequisitesStorage = MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites.IPreRequisitesStorage;
using PreRequisites = MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites.PreRequisites;

namespace MeltaTor.AddIns.ClientAddIn
{
    public class ClientComponent : ComponentBase<Storage, OperationFlow>
    {
        /// <summary>
        /// Passes the localized display name (falling back to "&lt;Client&gt;" when the resource is
        /// missing), the "CLIENT" identifier and 4.0.
        /// </summary>
        public ClientComponent() :
            base(ResourceAddInHelper.GetStringDefault(Constants.IDS_CLIENT_ADDIN_CLIENT_DISPAYNAME, "<Client>"), "CLIENT", 4.0)
        {
        }

        protected override void BuildModulesList(List<IModule> modules)
        {
            // Client is added before PreRequisites, which names "CLIENT.ROOT" as its parent.
            modules.Add(new Client());
            modules.Add(new PreRequisites());
        }
    }
}
