using System.Collections.Generic;

namespace TaskCentre_Installer_Console.Helpers
{
    /// <summary>
    /// Component id to the Windows service whose presence shows it has been configured.
    /// </summary>
    internal class ComponentToServiceMapper : Dictionary<string, string>
    {
        public ComponentToServiceMapper()
        {
            Add("Client", string.Empty);
            Add("ClientServer", "TCServer");
            Add("EmailEventAgent", "TCMailEvProcessor");
            Add("SQLTriggerAgent", "TCSQLEvProcessor");
            Add("OracleTriggerAgent", "TCOracleEvProcessor");
            Add("Workflow", "TCWfEvProcessor");
        }
    }
}
