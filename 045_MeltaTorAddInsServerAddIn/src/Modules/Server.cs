using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules
{
    /// <summary>
    /// The server add-in's root node "SERVER.ROOT" under "ROOT"; its page is the server summary.
    /// </summary>
    public class Server : ModuleBaseEx<ServerUI, Storage>
    {
        public Server()
            : base
            (
                "SERVER.ROOT",
                "ROOT",
                2.0,
                "Server",
                "store/configurator/summary.htm"
            )
        {
        }

        /// <summary>
        /// Follows the component's resource-based name.
        /// </summary>
        public override string DisplayName => Component.DisplayName;
    }
}
