/*
 * Passes only when at least one installed feature is not in the disabled list. Validate first
 * checks the old feature names through InstallationData.IsPre50FeatureInstalled. Only if none of
 * them qualifies does it check installer package ids through InstallationData.IsPreviousInstalled.
 * ValidateInternal applies the same installed-and-not-disabled filter to either list.
 */
using System.Collections.Generic;
using System.Linq;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console.Helpers
{
    class AtLeastOneFeaturePresentPolicy : UpgradePolicy
    {
        /// <summary>
        /// Names to ignore. A feature that is installed but listed here does not count, so the
        /// policy fails when every installed feature is disabled.
        /// </summary>
        IEnumerable<string> _disabledComponents;
        public AtLeastOneFeaturePresentPolicy(IEnumerable<string> disabledComponents)
        {
            _disabledComponents = disabledComponents;
        }
        public override bool Validate()
        {
            bool result = ValidateInternal(new[] { Pre47Features.SMTPAgent, 
                                                   Pre47Features.SQLAgent, 
                                                   Pre47Features.WorkflowAgent, 
                                                   Pre47Features.WebService, 
                                                   Pre47Features.myTaskCentre, 
                                                   Pre47Features.Client, 
                                                   Pre47Features.Server },
                                           InstallationData.IsPre50FeatureInstalled);
            // For example, if "client" is the only old feature found installed and it is also
            // disabled, the first pass returns false and the package-id pass decides the result.
            if (!result)
            {
                // ClientOnlyInstaller.packageId, the client-server package, appears twice in this
                // list.
                result = ValidateInternal(new[] { EmailEventAgentInstaller.packageId, 
                                                  SQLServerTriggerInstaller.packageId,
                                                  WorkflowComponentsInstaller.packageId, 
                                                  ClientOnlyInstaller.packageId,
                                                  ClientOnlyInstaller.packageId },
                                          InstallationData.IsPreviousInstalled);
            }
            return result;
        }

        bool ValidateInternal(string[] features, System.Func<string, bool> checkFunction)
        {
            List<string> freatureCandidates = new List<string>();
            foreach (string feature in features)
            {
                if (checkFunction(feature) && !_disabledComponents.Contains(feature))
                {
                    freatureCandidates.Add(feature);
                }
            }
            // A single match is enough. An empty features array, or no feature passing the filter,
            // gives false.
            return (freatureCandidates.Count > 0);
        }

    }
}
