/*
 * Installer for the Oracle trigger agent package. It shows no wizard, so Install gets its
 * properties straight from GetMSIProperties.
 */
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Installer
{
    /// <summary>
    /// The Oracle trigger agent installs on its own, without the core package.
    /// </summary>
    public class OracleTriggerAgentInstaller : Installer
    {
        public static readonly string packageId = "OracleTriggerInstaller.msi";
        public static readonly string ServiceName = "TCOracleEvProcessor";
        public override string PackageId => packageId;
        public override string ComponentId => "OracleTriggerAgent";

        public override MSIPropertyCollection GetMSIProperties()
        {
            var properties = CommonHelpers.ReadRequiredProperties();
            // Adds the agent's service name to the required properties as SERVICE_NAME on every
            // call.
            properties["SERVICE_NAME"] = ServiceName;
            return properties;
        }
    }
}
