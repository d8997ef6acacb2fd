/*
 * Launches the external configurator program from the installation folder and passes it the
 * console's window handle. The console is disabled while the program runs, and the call returns
 * without waiting for it. When the process exits, the Exited handler re-reads each component's
 * configuration and updates its block, then re-enables the console. If the start fails, the catch
 * block re-enables the console instead, because no exit event will arrive.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.InstallationInfo;

namespace TaskCentre_Installer_Console.Helpers
{
    class ConfiguratorHelper
    {
        private TCConsoleMain _console;
        public ConfiguratorHelper(TCConsoleMain console)
        {
            _console = console;
        }

        public void RunConfigurator()
        {
            RunConfiguratorInternal(string.Format("/ParentWindowHandle:{0}", _console.Handle.ToString()));
        }

        public void RunConfigurator(string componentName)
        {
            RunConfiguratorInternal(string.Format("/ParentWindowHandle:{0}", _console.Handle.ToString()));
        }

        private void RunConfiguratorInternal(string args)
        {
            //start async so that we get rid of the UI threads deadlock
            _console.DisableConsole(true);
            try
            {
                string configPath = Path.Combine(InstallationHelper.InstallationPath, "TCConfig.exe");
                Process process = Process.Start(configPath, args);
                process.EnableRaisingEvents = true;
                // Exited is raised on a thread-pool thread, not the UI thread. For that reason the
                // handler sends its work through UIInvoker.CallInvokeAvare with the console
                // instead of touching controls directly.
                process.Exited += new EventHandler(process_Exited);
            }
            catch (Exception e)
            {
                // Any failure to start, such as no file at configPath, shows the
                // missing-configurator message and logs the error. It then re-enables the console
                // that was disabled above.
                MessageDialog.Show(Resources1.CONFIGURATOR_MISSING, MessageBoxButtons.OK);
                Logger.LogError(e);
                _console.EnableConsole();
            }
        }

        private void process_Exited(object sender, EventArgs e)
        {
            UIInvoker.CallInvokeAvare(_console, new Action(() =>
            {
                // The two try blocks are separate so that an exception while updating component
                // states is logged but cannot leave the console disabled.
                try
                {
                    SetConfigured();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }

                try
                {
                    _console.EnableConsole();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }));
        }

        private void SetConfigured()
        {
            foreach (InstallationComponent component in _console.Components)
            {
                Controls.ComponentInstallationBlock theComponentInstallationBlock = _console.GetComponentControl(component);
                // A component that is not configured becomes Configurable only when its package is
                // Present. Otherwise its block keeps whatever state it already had.
                if (!CommonHelpers.IsConfigured(component.ComponentId))
                {
                    if (component.PackageState == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.PackageState.Present)
                    {
                        theComponentInstallationBlock.ComponentState = ComponentState.Configurable;
                    }
                    continue;
                }

                // A configured Client keeps its current state unless only the client is installed.
                // If the server is installed as well, the Client block is emptied and disabled.
                // Otherwise it falls through to Installed.
                if (component.ComponentId == "Client")
                {
                    if (!Installers.InstallationInfo.InstallationData.IsClientOnlyInstalled)
                    {
                        continue;
                    }
                    else
                    {
                        if (Installers.InstallationInfo.InstallationData.IsTaskCentreServerInstalled)
                        {
                            theComponentInstallationBlock.ComponentState = ComponentState.Empty;
                            theComponentInstallationBlock.Enabled = false;
                            continue;
                        }
                    }
                }

                // Reached by every configured component other than Client, and by a configured
                // Client in a client-only install without the server.
                theComponentInstallationBlock.ComponentState = ComponentState.Installed;
            }
        }
    }
}
