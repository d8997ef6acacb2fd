/*
 * Single check run by UpgradePolicyValidator; each subclass decides what Validate tests.
 */
namespace TaskCentre_Installer_Console.Helpers
{
    abstract class UpgradePolicy
    {
        public abstract bool Validate();
    }
}
