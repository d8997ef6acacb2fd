/*
 * Defines the root module of the client add-in, pairing ClientUI with Storage.
 */
using ModuleBaseExClient3 = MeltaTor.Shared.Classes.ModuleBaseEx<MeltaTor.AddIns.ClientAddIn.Modules.Client.ClientUI, MeltaTor.AddIns.ClientAddIn.Storage>;

namespace MeltaTor.AddIns.ClientAddIn.Modules.Client
{
    public class Client : ModuleBaseExClient3
    {
        /// <summary>
        /// Passes the id "CLIENT.ROOT", the parent "ROOT", 1.5, a name and a help page path.
        /// </summary>
        public Client()
            : base
            (
                "CLIENT.ROOT",
                "ROOT",
                1.5,
                "Client",
                "client/configurator/summary.htm"
            )
        {
        }

        /// <summary>
        /// Takes its text from the owning component, so the module and the component display the
        /// same name.
        /// </summary>
        public override string DisplayName => Component.DisplayName;
    }
}
