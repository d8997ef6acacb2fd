/*
 * Runs one install, repair, uninstall or modify without the UI, driven by a dictionary of
 * command-line arguments. GetActionInfo picks the action and component id, and CanExecute confirms
 * the id appears among the valid components read from the components XML. The installer chain for
 * that component then replaces the bootstrapper's chain, and the merged MSI properties are handed
 * to the chosen action.
 */
using System.Collections.Generic;
using System.Linq;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Exceptions;
using TaskCentre_Installer_Console.Installers;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console.Helpers
{
    public class SilentInstaller
    {
        /// <summary>
        /// Argument keys that select the action. The value under the key is the component id, e.g.
        /// "i" = "Client".
        /// </summary>
        class InstallationArguments
        {
            public static string INSTALL = "i";
            public static string UNINSTALL = "x";
            public static string REPAIR = "r";
            public static string MODIFY = "m";
        }

        class ActionInfo
        {
            public Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction Action { get; set; }
            public string ComponentId { get; set; }
        }

        /// <summary>
        /// Returns false only when the component id is not among the valid components. Args with no
        /// action key make GetActionInfo throw, and the exception leaves this method.
        /// </summary>
        public static bool Execute(Dictionary<string, string> args,
                                  BootstrapperWrapperBase bootstrapper)
        {

            ActionInfo actionInfo = GetActionInfo(args);
            if (!CanExecute(actionInfo))
            {
                Logger.LogInfo($"SILENT_INSTALLATION: Component {actionInfo.ComponentId} cannot be installed/modified/uninstalled because of invalid OS");
                return false;
            }
            List<Installer.Installer> installers = ComponentInstallerFactory.BuildInstallersFor(actionInfo.ComponentId);
            bootstrapper.InstallerChain = new InstallerChain(installers, null);
            // Every argument is copied, including the action key itself. Args
            // {"i":"Client","INSTALLDIR":"D"} give properties "i"="Client" and INSTALLDIR="D" on
            // top of the required ones.
            MSIPropertyCollection msiProperties = SetMSIProperties(args);
            // Applied after the merge, so it overrides any CLIENT_ONLY_INSTALLATION value given in
            // args.
            if (actionInfo.ComponentId == "Client")
            {
                msiProperties["CLIENT_ONLY_INSTALLATION"] = "TRUE";
            }

            switch (actionInfo.Action)
            {
                case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Install:
                    // When an upgradable version is found, the upgrade runs from
                    // InstallationData.PackageInfo and the merged properties are not used.
                    if (CommonHelpers.IsUpgradableVersionInstalled())
                    {
                        bootstrapper.Controller.ExecuteRequiredUpgrade(InstallationData.PackageInfo, false, null);
                    }
                    else
                    {
                        bootstrapper.InstallerChain.Install(msiProperties);
                    }
                    break;
                case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Repair:
                    // Repair is started without the merged properties.
                    bootstrapper.InstallerChain.RunRepair();
                    break;
                case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Uninstall:
                    bootstrapper.InstallerChain.Uninstall(msiProperties);
                    break;
                case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify:
                    bootstrapper.InstallerChain.RunMaintanance(msiProperties);
                    break;

            }
            return true;

        }

        /// <summary>
        /// Re-reads the components XML on each call. The component id must match exactly for the
        /// action to run.
        /// </summary>
        static bool CanExecute(ActionInfo actionInfo)
        {
            List<InstallationInfo.InstallationComponent> components = new ValidComponents(new XmlComponentReader(CommonHelpers.GetInstallationComponentsXmlPath()).Read()).Components;
            InstallationInfo.InstallationComponent component = components.FirstOrDefault((c) =>
            {
                return c.ComponentId == actionInfo.ComponentId;
            });
            return component != null;
        }

        /// <summary>
        /// Starts from CommonHelpers.ReadRequiredProperties, and an argument with the same key as a
        /// required property replaces its value.
        /// </summary>
        static MSIPropertyCollection SetMSIProperties(Dictionary<string, string> args)
        {
            MSIPropertyCollection msiProperties = CommonHelpers.ReadRequiredProperties();
            foreach (KeyValuePair<string, string> arg in args)
            {
                if (msiProperties.ContainsKey(arg.Key))
                {
                    msiProperties[arg.Key] = arg.Value;
                }
                else
                {
                    msiProperties.Add(arg.Key, arg.Value);
                }
            }
            return msiProperties;
        }

        /// <summary>
        /// Keys are checked in the order i, r, x, m, so with both "i" and "x" present the action is
        /// Install.
        /// </summary>
        static ActionInfo GetActionInfo(Dictionary<string, string> args)
        {
            ActionInfo result = new ActionInfo();
            if (args.ContainsKey(InstallationArguments.INSTALL))
            {
                result.ComponentId = args[InstallationArguments.INSTALL];
                result.Action = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Install;
            }
            else if (args.ContainsKey(InstallationArguments.REPAIR))
            {
                result.ComponentId = args[InstallationArguments.REPAIR];
                result.Action = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Repair;
            }
            else if (args.ContainsKey(InstallationArguments.UNINSTALL))
            {
                result.ComponentId = args[InstallationArguments.UNINSTALL];
                result.Action = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Uninstall;
            }
            else if (args.ContainsKey(InstallationArguments.MODIFY))
            {
                result.ComponentId = args[InstallationArguments.MODIFY];
                result.Action = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify;
            }
            else
            {
                throw new InvalidArgumentsFormatException();
            }

            return result;
        }

    }
}
