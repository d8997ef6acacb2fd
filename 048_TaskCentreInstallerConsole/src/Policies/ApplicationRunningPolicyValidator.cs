/*
 * Checks that the client and configurator applications are not running. Quiet installations use
 * policy variants that log the problem, and others show a message. Validation stops at the first
 * failing policy.
 */
using System.Collections.Generic;

namespace TaskCentre_Installer_Console.Policies
{

    class ApplicationRunningPolicyValidator
    {
        public bool Validate()
        {
            var policyValidator = GetPolicies();
            return policyValidator.Validate();
        }

        private PolicyValidator GetPolicies()
        {
            // Both lists check the client first, so only the client message appears when both
            // applications are running.
            if (Bootstrapper.Current.IsQuietInstallation)
            return new PolicyValidator(new List<Policy> { new SilentClientRunningPolicy(), new SilentConfiguratorRunningPolicy() });

            return new PolicyValidator(new List<Policy> { new ClientRunningPolicy(), new ConfiguratorRunningPolicy() });
        }
    }
}
