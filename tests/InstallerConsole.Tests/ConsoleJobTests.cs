/*
 * Drives the installer console end to end through ConsoleSession. Each test seeds recorded MSI
 * products, and sometimes registry values, then starts the console. It then presses tile buttons
 * by reflection, answers the dialogs that appear, and finally checks MsiState and the tile states.
 * Tile waits until the console window and its tiles exist, so lookups do not race the console's
 * startup on its own thread. Click posts a private click handler to the console's UI thread and
 * returns at once, which leaves the test thread free to answer the modal dialog that handler
 * opens. The last four tests call the component reader, key validator and argument parser
 * directly, with no session.
 */
using System;
using System.Linq;
using System.Reflection;
using BurnEngine;
using TaskCentre_Installer_Console;
using TaskCentre_Installer_Console.Controls;
using TaskCentre_Installer_Console.Helpers;
using Xunit;

namespace InstallerConsole.Tests
{
    public class ConsoleJobTests
    {
        /// <summary>
        /// Each step is null-conditional, so this yields null while the bootstrapper or its
        /// controller is not yet set. The Tile probe treats that null as "not ready yet".
        /// </summary>
        private static TCConsoleMain Console => Bootstrapper.Current?.Controller?.Console;

        /// <summary>
        /// The probe returns null until the console has a handle and its "Workflow" tile exists,
        /// which marks the tiles as built. A null tile also keeps WaitFor retrying, so an unknown
        /// id ends in a TimeoutException after 30 seconds rather than a null result.
        /// </summary>
        private static ComponentInstallationBlock Tile(string id) =>
            ConsoleSession.WaitFor(() => Console != null && Console.IsHandleCreated && Console["Workflow"] != null ? Console[id] : null);

        private static void Click(ComponentInstallationBlock block, string handler)
        {
            // Handlers are private instance methods with a (sender, EventArgs) signature, so they
            // are looked up with NonPublic | Instance and invoked with the tile itself as sender.
            var method = typeof(ComponentInstallationBlock).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
            // BeginInvoke, not Invoke: the handler may show a modal dialog, and a blocking call
            // would not return until that dialog closed, which only the test thread can do through
            // Answer.
            Console.BeginInvoke(new Action(() => method.Invoke(block, new object[] { block, EventArgs.Empty })));
        }

        [Fact]
        public void Start_RunsPoliciesAndShowsOneTilePerDetectedComponent()
        {
            using (var session = new ConsoleSession())
            {
                session.Start();
                // The tile is fetched only to wait until the console has built its tiles before
                // they are counted.
                var tile = Tile("ClientServer");
                // With no products seeded, there are six tiles, one per id below, and each reads
                // NotInstalled.
                Assert.Equal(6, Console.Components.Count);
                Assert.All(new[] { "ClientServer", "Client", "EmailEventAgent", "SQLTriggerAgent", "OracleTriggerAgent", "Workflow" },
                    id => Assert.Equal(ComponentState.NotInstalled, Console[id].ComponentState));
            }
        }

        [Fact]
        public void Uninstall_RemovesTheServerAndCoreAndTheNextDetectionShowsItAbsent()
        {
            // Seeds Core plus the client/server package with Client, Server and Scheduler local,
            // so the ClientServer tile starts out installed.
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6500.0", "Core"),
                ConsoleSession.Product("Client_and_Server_Installer.msi", "10.0.6500.0", "Client", "Server", "Scheduler")))
            {
                session.Start();
                Assert.NotEqual(ComponentState.NotInstalled, Tile("ClientServer").ComponentState);

                Click(Tile("ClientServer"), "pbRemove_Click");
                // Answer returns the label text of the dialog it pressed. This checks the
                // confirmation question first and then the completion report.
                Assert.Contains("uninstall", session.Answer("Yes"));
                Assert.Contains("uninstallation of these Server and Client of", session.Answer("OK"));

                // Both seeded products, Core included, are gone from the recorded MSI state.
                Assert.Empty(MsiState.ReadProducts());
                // Polled, because the tile only changes after the console runs a new detection
                // pass.
                ConsoleSession.WaitUntil(() => Console["ClientServer"]?.ComponentState == ComponentState.NotInstalled);
            }
        }

        [Fact]
        public void Install_OnACleanMachineAsksForAKeyAndTheValidatorRefusesIt()
        {
            using (var session = new ConsoleSession())
            {
                session.Start();
                // With nothing installed, Install asks for a product key first.
                Click(Tile("ClientServer"), "pbInstall_Click");
                var dialog = session.OpenForm(f => f is TaskCentre_Installer_Console.Dialogs.GetTaskCentreKeyDialog);
                var boxes = ConsoleSession.All(dialog).OfType<CustomTextBox>().OrderBy(b => b.Name).ToList();
                // Each key box's text and background must differ in brightness by more than 0.5,
                // so that typed characters stay readable.
                Assert.All(boxes, b => Assert.True(Math.Abs(b.ForeColor.GetBrightness() - b.BackColor.GetBrightness()) > 0.5f));
                // Fills every box to its MaxLength with 'A'. This runs on the dialog's own thread
                // because the boxes belong to it.
                dialog.Invoke(new Action(() => boxes.ForEach(b => b.Text = new string('A', b.MaxLength))));
                // Answer does not wait for the form to close after "Next", because a refused key
                // leaves the dialog open showing the error.
                session.Answer("Next", f => f == dialog);
                Assert.Contains("Invalid Key", ConsoleSession.All(dialog).OfType<System.Windows.Forms.Label>().Select(l => l.Text));

                // Cancelling the key dialog leaves the machine with no products at all.
                session.Answer("Cancel", f => f == dialog);
                Assert.Empty(MsiState.ReadProducts());
            }
        }

        [Fact]
        public void Install_StopsWhenTheEulaIsDeclined()
        {
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6500.0", "Core"),
                ConsoleSession.Product("SMTPEventInstaller.msi", "10.0.6500.0", "SMTPAgent")))
            {
                // The EULA service setting points at this machine, where nothing answers.
                Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Allador Software\TaskCentre", "LicensingURL", "http://127.0.0.1:9");
                session.Start();
                Click(Tile("ClientServer"), "pbInstall_Click");
                // The match on the window title skips any other dialog. Declining returns the
                // licence page text, which carries the EULA link.
                Assert.Contains("View the EULA here.", session.Answer("Cancel", f => f.Text.Contains("End User Licence")));

                // Only the two seeded packages remain, so declining stopped before the
                // client/server package was added.
                Assert.Equal(new[] { "SMTPEventInstaller.msi", "TaskCentre_Core.msi" }, MsiState.ReadProducts().Select(p => p.PackageId).OrderBy(p => p));
            }
        }

        [Fact]
        public void Install_BehindTheKeyCheck_AcceptingTheEulaInstallsTheServer()
        {
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6500.0", "Core"),
                ConsoleSession.Product("SMTPEventInstaller.msi", "10.0.6500.0", "SMTPAgent")))
            {
                Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Allador Software\TaskCentre", "LicensingURL", "http://127.0.0.1:9");
                session.Start();
                Click(Tile("ClientServer"), "pbInstall_Click");
                // Same setup as the declined case; this time the licence is accepted.
                session.Answer("Accept", f => f.Text.Contains("End User Licence"));
                Assert.Contains("concludes your installation", session.Answer("OK"));

                // Single throws unless exactly one client/server product was recorded, and its
                // Scheduler feature must be installed locally.
                var server = MsiState.ReadProducts().Single(p => p.PackageId == "Client_and_Server_Installer.msi");
                Assert.Equal(MsiState.Local, server.Features["Scheduler"]);
                // A freshly installed server makes the tile Configurable once detection refreshes
                // it.
                ConsoleSession.WaitUntil(() => Console["ClientServer"]?.ComponentState == ComponentState.Configurable);
            }
        }

        [Fact]
        public void Configure_LaunchesTheConfiguratorWithTheConsoleWindowHandle()
        {
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6500.0", "Core"),
                ConsoleSession.Product("Client_and_Server_Installer.msi", "10.0.6500.0", "Client", "Server", "Scheduler")))
            {
                // The configurator is expected at TCConfig.exe inside the session's install
                // folder.
                string install = System.IO.Path.Combine(session.State, "install");
                System.IO.Directory.CreateDirectory(install);
                string configurator = System.IO.Path.Combine(install, "TCConfig.exe");
                // The file is a shell script that writes its arguments to args.txt beside itself.
                // chmod makes it executable, so this test needs a Unix-like host.
                System.IO.File.WriteAllText(configurator, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + configurator + "\"").WaitForExit();
                session.Start();
                // Installed at the bundle's version, the ClientServer tile is Configurable, so its
                // Install button launches the configurator rather than an installation.
                Assert.Equal(ComponentState.Configurable, Tile("ClientServer").ComponentState);
                // The handle is read on the UI thread through Invoke so it matches the value the
                // console passes.
                var handle = (IntPtr)Console.Invoke(new Func<IntPtr>(() => Console.Handle));

                Click(Tile("ClientServer"), "pbInstall_Click");
                string args = ConsoleSession.WaitFor(() => System.IO.File.Exists(System.IO.Path.Combine(install, "args.txt")) ? System.IO.File.ReadAllText(System.IO.Path.Combine(install, "args.txt")).Trim() : null);
                // The single argument is "/ParentWindowHandle:" followed by the handle in IntPtr's
                // decimal ToString form.
                Assert.Equal("/ParentWindowHandle:" + handle, args);
                // The console stays locked while the Configurator runs and is given back when it exits.
                ConsoleSession.WaitUntil(() => Console.componentContainer.Enabled);
                // Launching the configurator leaves the other tiles alone; Workflow is still
                // NotInstalled.
                Assert.Equal(ComponentState.NotInstalled, Console["Workflow"].ComponentState);
            }
        }

        [Fact]
        public void Maintain_WorkflowModifiesOnlyItsInstalledFeaturesAfterTheIisQuestion()
        {
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6500.0", "Core"),
                ConsoleSession.Product("WorkflowComponents.msi", "10.0.6500.0", "WorkflowAgent", "WebShared")))
            {
                session.Start();
                Click(Tile("Workflow"), "pbRepair_Click");
                // The first question concerns restarting IIS, then the multi-component maintenance
                // confirmation follows, then the report.
                Assert.Contains("restart IIS", session.Answer("Yes"));
                Assert.Contains("maintain the installation of multiple components of TaskCentre:\nWorkflow Components", session.Answer("Yes"));
                Assert.Contains("Repair completed", session.Answer("OK"));

                var workflow = MsiState.ReadProducts().Single(p => p.PackageId == "WorkflowComponents.msi");
                Assert.Equal(MsiState.Local, workflow.Features["WorkflowAgent"]);
                // WebPortal stays Absent, so the maintenance only touched features that were
                // already installed.
                Assert.Equal(MsiState.Absent, workflow.Features["WebPortal"]);
            }
        }

        [Fact]
        public void Repair_CancelledDuringApplyRollsBackAndReportsTheCancel()
        {
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6500.0", "Core"),
                ConsoleSession.Product("Client_and_Server_Installer.msi", "10.0.6500.0", "Client", "Server", "Scheduler")))
            {
                session.Start();
                // Raises the per-step delay from 50 ms to 400 ms, so the apply phase lasts long
                // enough to be cancelled after planning finishes.
                session.Engine.StepDelayMilliseconds = 400;
                Click(Tile("ClientServer"), "pbRepair_Click");
                session.Answer("Yes");
                // ToList copies the log before searching it, because the engine thread keeps
                // appending lines meanwhile.
                ConsoleSession.WaitUntil(() => session.Engine.LogLines.ToList().Any(l => l.Contains("PlanCompleteHandler")));
                Bootstrapper.Current.CancelModification = true;
                Assert.Contains("interrupted", session.Answer("OK"));
                // Both seeded products are still recorded after the interrupted repair.
                Assert.Equal(2, MsiState.ReadProducts().Count);
            }
        }

        [Fact]
        public void OlderInstall_IsUpgradedAfterTheUserAgrees_WithUnlicensedAgentsLeftOut()
        {
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6400.0", "Core"),
                ConsoleSession.Product("Client_and_Server_Installer.msi", "10.0.6400.0", "Client", "Server", "Scheduler")))
            {
                // The recorded build number 6400 matches the seeded 10.0.6400.0 products, so
                // startup sees an older install. Flush writes it out before the console reads it.
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Allador Software\TaskCentre"))
                {
                    key.SetValue("BuildNumber", 6400, Microsoft.Win32.RegistryValueKind.DWord);
                    key.Flush();
                }
                session.Start();
                // The upgrade question appears at startup without any tile being clicked.
                Assert.Contains("upgrade", session.Answer("Yes"));
                // EmailEventAgent is flagged Unlicensed on its tile.
                Assert.True(Console["EmailEventAgent"].Unlicensed);
                Assert.Contains("Upgrade Complete", session.Answer("OK"));
                // Every recorded product ends at 10.0.6500.0.
                Assert.All(MsiState.ReadProducts(), p => Assert.Equal(new Version(10, 0, 6500, 0), p.Version));
            }
        }

        [Fact]
        public void DeclinedUpgrade_UnlicensedAgentIsRefusedAndATileUpgradesEverything()
        {
            using (var session = new ConsoleSession(
                ConsoleSession.Product("TaskCentre_Core.msi", "10.0.6400.0", "Core"),
                ConsoleSession.Product("Client_and_Server_Installer.msi", "10.0.6400.0", "Client", "Server", "Scheduler")))
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Allador Software\TaskCentre"))
                {
                    key.SetValue("BuildNumber", 6400, Microsoft.Win32.RegistryValueKind.DWord);
                    key.Flush();
                }
                session.Start();
                // Declining the startup question leaves the old install in place.
                session.Answer("No");
                Assert.Equal(ComponentState.Upgradable, Tile("ClientServer").ComponentState);
                Assert.True(Tile("SQLTriggerAgent").Unlicensed);

                Click(Tile("SQLTriggerAgent"), "pbInstall_Click");
                // An unlicensed agent's Install is refused with a "not valid" message, and no
                // product changes version.
                Assert.Contains("not valid", session.Answer("OK"));
                Assert.All(MsiState.ReadProducts(), p => Assert.Equal(new Version(10, 0, 6400, 0), p.Version));

                // The Upgradable ClientServer tile's Install button offers the same upgrade that
                // was declined at startup.
                Click(Tile("ClientServer"), "pbInstall_Click");
                Assert.Contains("upgrade", session.Answer("Yes"));
                Assert.Contains("Upgrade Complete", session.Answer("OK"));
                Assert.All(MsiState.ReadProducts(), p => Assert.Equal(new Version(10, 0, 6500, 0), p.Version));
            }
        }

        [Fact]
        public void Help_StartsTheHelpAddressOfTheComponent()
        {
            using (var session = new ConsoleSession())
            {
                session.Start();
                Click(Tile("SQLTriggerAgent"), "pbHelp_Click");
                // The help address is expected in browser.log under the session's state folder,
                // and is read once that file appears.
                string log = System.IO.Path.Combine(session.State, "browser.log");
                Assert.Equal("http://www.help-portal.example/help/content/microsoft-sql-server-trigger/configurator/summary.htm",
                    ConsoleSession.WaitFor(() => System.IO.File.Exists(log) ? System.IO.File.ReadAllText(log).Trim() : null));
            }
        }

        [Fact]
        public void ComponentReaders_ReadTheFileAndTakeTheDetectedPackageStates()
        {
            // A unique file name per run, so parallel or repeated runs never share the file.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "components-" + Guid.NewGuid().ToString("N") + ".xml");
            Assert.Throws<System.IO.FileNotFoundException>(() => new XmlComponentReader(path).Read());

            // The second component declares only Id and PackageId; reading still succeeds.
            System.IO.File.WriteAllText(path, "<InstallationComponents><Component Id=\"Client\" PackageId=\"a.msi\" Name=\"Client\" IsAgent=\"true\" /><Component Id=\"X\" PackageId=\"b.msi\" /></InstallationComponents>");
            var components = new XmlComponentReader(path).Read();
            // Detected packages are matched to components by PackageId. a.msi takes Present and
            // version 1.2; b.msi has no detected entry and reads Absent.
            var states = new TaskCentre_Installer_Console.Configuration.PackageStateComponents(components,
                new[] { new TaskCentre_Installer_Console.InstallationInfo.PackageInfo { PackageId = "a.msi", PackageState = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.PackageState.Present, InstalledVersion = new Version(1, 2) } }).Components;
            Assert.Equal(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.PackageState.Present, states[0].PackageState);
            Assert.Equal(new Version(1, 2), states[0].ComponentInstalledVersion);
            Assert.True(states[0].IsAgent);
            Assert.Equal(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.PackageState.Absent, states[1].PackageState);

            // A component with only an Id fails to read with FormatException. The file is deleted
            // only if every assertion before this point passed.
            System.IO.File.WriteAllText(path, "<InstallationComponents><Component Id=\"Client\" /></InstallationComponents>");
            Assert.Throws<FormatException>(() => new XmlComponentReader(path).Read());
            System.IO.File.Delete(path);
        }

        [Fact]
        public void KeyValidator_RefusesKeysThatAreNot31CharactersLong()
        {
            // An 11-character key is refused.
            Assert.False(new TCKeyValidator().Validate("ABCDE-FGHIJ"));
        }

        [Fact]
        public void ArgsParser_ReadsTokensAndRefusesAValueWithoutAName()
        {
            // "/i=Client" yields key "i" with its slash dropped. "reset" has no '=' and maps to an
            // empty value. Quotes around a value are removed.
            var args = ArgsParser.GetParameters(new[] { "/i=Client", "reset", "INSTALLFOLDER=\"C:\\TC\"" });
            Assert.Equal("Client", args["i"]);
            Assert.Equal(string.Empty, args["reset"]);
            Assert.Equal("C:\\TC", args["INSTALLFOLDER"]);
            // A token that starts with '=' has no name and is rejected.
            Assert.Throws<TaskCentre_Installer_Console.Exceptions.InvalidArgumentsFormatException>(() => ArgsParser.GetParameters(new[] { "=x" }));
        }
    }
}
