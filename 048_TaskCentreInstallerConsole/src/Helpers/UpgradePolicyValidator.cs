/*
 * Combines upgrade policies with a logical AND. Validate stops at the first policy that returns
 * false, and an empty collection passes.
 */
using System.Collections.Generic;

namespace TaskCentre_Installer_Console.Helpers
{
    class UpgradePolicyValidator
    {
        IEnumerable<UpgradePolicy> _policies;
        public UpgradePolicyValidator(IEnumerable<UpgradePolicy> policies)
        {
            _policies = policies;
        }

        public bool Validate()
        {
            foreach (UpgradePolicy policy in _policies)
            {
                if (!policy.Validate())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
