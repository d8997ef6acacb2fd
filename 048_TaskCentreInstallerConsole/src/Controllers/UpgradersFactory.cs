using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installers;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using TaskCentre_Installer_Console.Installers.InstallerChainHandlers;

namespace TaskCentre_Installer_Console.Controllers
{
    /// <summary>
    /// Picks how a required upgrade of an older install runs: not at all when nothing older is
    /// installed, after asking the user, or at once.
    /// </summary>
    public class UpgradersFactory
    {
        private readonly TCConsoleController _controller;

        public UpgradersFactory(TCConsoleController controller)
        {
            _controller = controller;
        }

        internal Upgrader GetUpgrader(bool ask)
        {
            if (!CommonHelpers.IsUpgradableVersionInstalled())
                return new NoUpgrader(_controller);
            return ask ? new AskingUpgrader(_controller) : new Upgrader(_controller);
        }
    }

    /// <summary>
    /// Upgrades every component that has an older version installed (less the agents the licence
    /// keeps out), plus the components chosen while the console is in its upgrade state.
    /// </summary>
    internal class Upgrader
    {
        protected readonly TCConsoleController _controller;

        public Upgrader(TCConsoleController controller)
        {
            _controller = controller;
        }

        public virtual void ExecuteUpgrade(MSIPropertyCollection properties)
        {
            var policies = new UpgradePolicy[] { new AtLeastOneFeaturePresentPolicy(_controller.DisabledComponents) };
            if (!new UpgradePolicyValidator(policies).Validate())
            {
                MessageDialog.Show(Resources1.UpgradeImpossibleMessage, MessageBoxButtons.OK);
                return;
            }

            var installers = InstallationData.InstallationComponents
                .Where(c => !_controller.DisabledComponents.Contains(c.ComponentId) && CommonHelpers.IsPreviousVersionInstalled(c))
                .Where(c => ComponentInstallerFactory.Map.ContainsKey(c.ComponentId))
                .Select(c => ComponentInstallerFactory.Map[c.ComponentId])
                .ToList();
            if (InstallationData.ToInstallWhileUpgrading != null)
                installers.AddRange(InstallationData.ToInstallWhileUpgrading.Where(i => !installers.Contains(i)));
            // Client and ClientServer share one package; the chain takes one installer per package.
            installers = installers.GroupBy(i => i.PackageId).Select(g => g.OrderByDescending(i => i.ComponentId == "ClientServer").First()).ToList();

            InstallationData.ForUpgrade = installers;
            _controller.UpgradeInProgress = true;
            var chain = new InstallerChain(installers, _controller.Console);
            Bootstrapper.Current.InstallerChain = chain;
            new UIInstallerChainHandler(chain, _controller.Console).SetHandlers();
            chain.Upgrade(properties ?? CommonHelpers.ReadRequiredProperties());
        }
    }

    internal class AskingUpgrader : Upgrader
    {
        public AskingUpgrader(TCConsoleController controller) : base(controller)
        {
        }

        public override void ExecuteUpgrade(MSIPropertyCollection properties)
        {
            if (MessageDialog.Show(Resources1.DoYouWantToUpgrade, MessageBoxButtons.YesNo) == DialogResult.Yes)
                base.ExecuteUpgrade(properties);
        }
    }

    internal class NoUpgrader : Upgrader
    {
        public NoUpgrader(TCConsoleController controller) : base(controller)
        {
        }

        public override void ExecuteUpgrade(MSIPropertyCollection properties)
        {
        }
    }
}
