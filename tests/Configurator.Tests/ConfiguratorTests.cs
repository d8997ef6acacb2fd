/*
 * These tests cover the host application and its shared classes. They load add-ins with
 * ComponentsManager and AddInsLoader from folders built by Product.AddInsFolder, and drive the
 * WizardForm tree and its state icons. They host the Client and SMS add-ins with Product.Host and
 * run their operation flows, checking errors and progress through the returned TestRuntime.
 * Smaller tests check PreRequisite row visibility, LanguageHelper descriptions, the licence check
 * and the minimum password length in SetCredentialsUI. ThrowingComponent is an add-in whose
 * constructor always throws, used to exercise the loader's failure handling.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MeltaTor.AddIns.ClientAddIn;
using MeltaTor.AddIns.SmsToolAddin;
using MeltaTor.HostApp.Internals;
using MeltaTor.HostApp.Internals.WinForms;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.ExceptionClasses;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using MeltaTor.Shared.Storages;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>An add-in whose component cannot be created.</summary>
    public class ThrowingComponent : ComponentBase<BaseInfoStorage, OperationFlowBase<BaseInfoStorage>>
    {
        public ThrowingComponent() : base("Broken", "BROKEN", 99)
        {
            // The throw comes after the base constructor has run, so no instance ever reaches the
            // caller.
            throw new InvalidOperationException("broken add-in");
        }

        /// <summary>
        /// This is never reached, since construction always throws.
        /// </summary>
        protected override void BuildModulesList(System.Collections.Generic.List<IModule> modules)
        {
        }
    }

    public class ConfiguratorTests
    {
        public ConfiguratorTests()
        {
            Product.Ensure();
        }

        // Start: the add-ins beside the exe are loaded, ordered, initialised and shown as one tree.
        [Fact]
        public void Start_LoadsTheAddInsAndShowsTheirModuleTree()
        {
            using (var manager = new ComponentsManager())
            {
                // The types are given SMS first, yet LoadedComponents lists CLIENT first, so the
                // order comes from the manager and not from the argument order.
                manager.AddInsLoader.AddInsFolder = Product.AddInsFolder(typeof(SmsComponent), typeof(ClientComponent));
                manager.Initialize(null, true, true, ComponentInitMode.Normal, false, false);

                Assert.Equal(new[] { "CLIENT", "SMSTOOL" }, manager.LoadedComponents.Select(h => h.Component.Id));

                using (var wizard = new WizardForm(manager.LoadedComponents))
                {
                    wizard.Show();
                    // Tree nodes are keyed by module id, with Client's root at the top level and
                    // its pages as children.
                    TreeNode client = wizard.Tree.Nodes["CLIENT.ROOT"];
                    Assert.NotNull(client.Nodes["CLIENT.PREREQUISITES"]);
                    TreeNode tools = wizard.Tree.Nodes["STRUCTURE.TOOLSPECIFIC"];
                    Assert.Equal("Tools", tools.Text);
                    // SMS pages sit four levels down: the shared "Tools" node, SMSSTRUCTURE.ROOT,
                    // SMSTOOL.ROOT, then the page.
                    TreeNode smsPrerequisites = tools.Nodes["SMSSTRUCTURE.ROOT"].Nodes["SMSTOOL.ROOT"].Nodes["SMSTOOL.PREREQUISITES"];
                    Assert.NotNull(smsPrerequisites);

                    wizard.SelectModule("CLIENT.ROOT");
                    wizard.Next();
                    // Next from the Client root moves to its first child page and shows that
                    // page's UI.
                    Assert.Equal("CLIENT.PREREQUISITES", wizard.CurrentModule.Id);
                    Assert.IsType<MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites.PreRequisitesUI>(wizard.CurrentPage);
                }
            }
        }

        [Fact]
        public void Loader_CollectsTheFailuresIntoOneMessageOrRethrows()
        {
            string folder = Product.AddInsFolder(typeof(ClientComponent), typeof(ThrowingComponent));
            using (var runtime = new InitializationHostRuntime(null, false))
            {
                var loader = new AddInsLoader { AddInsFolder = folder };
                var loaded = new System.Collections.Generic.List<IConfigurationComponent>();
                // Only components that initialise successfully raise this event.
                loader.ComponentInstanceInitializedEvent += loaded.Add;
                loader.LoadComponents();

                // The throwing add-in does not stop loading, so CLIENT still loads.
                Assert.Equal(new[] { "CLIENT" }, loaded.Select(c => c.Id));
                // The collected message names the failing type and carries its exception text.
                Assert.Contains("ThrowingComponent", runtime.CollectiveErrorMessage);
                Assert.Contains("broken add-in", runtime.CollectiveErrorMessage);

                loader.RethrowExceptions = true;
                // With RethrowExceptions set, the same failure comes out of LoadComponents as an
                // ApplicationException.
                Assert.Throws<ApplicationException>(() => loader.LoadComponents());
            }
        }

        // The licence check stays in force: the stand-in refuses the key.
        [Fact]
        public void LicenceCheck_RefusesWithTheLicenceError()
        {
            var error = Assert.Throws<BaseCoreException>(() => TaskCentreHelper.Initialize(false));
            Assert.Equal(604u, error.ResourceId);
            // Both values of the flag end in the same refusal with ResourceId 604.
            error = Assert.Throws<BaseCoreException>(() => TaskCentreHelper.Initialize(true));
            Assert.Equal(604u, error.ResourceId);
        }

        // Client add-in: the Client pages, and UPGRADE rewriting the iwntypen redirects.
        [Fact]
        public void Client_UpgradeRewritesTheIwntypenRedirects()
        {
            var component = new ClientComponent();
            TestRuntime runtime = Product.Host(component, ComponentInitMode.Upgrade);

            Assert.Empty(runtime.Errors);
            // The version of the installed iwntypen.dll is what every redirect must point to after
            // the upgrade.
            string version = System.Reflection.AssemblyName.GetAssemblyName(Path.Combine(Product.InstallPath, "iwntypen.dll")).Version.ToString();
            foreach (string exe in new[] { "iwtskcntr.exe", "regtool.exe" })
            {
                var xml = new XmlDocument();
                xml.Load(Path.Combine(Product.InstallPath, exe + ".config"));
                // Only the first bindingRedirect in each config file is checked.
                Assert.Equal(version, xml.GetElementsByTagName("bindingRedirect")[0].Attributes["newVersion"].Value);
            }

            IModule prerequisites = component.Modules.Single(m => m.Id == "CLIENT.PREREQUISITES");
            Assert.Equal(ModuleStateEnum.OK, prerequisites.ModuleState);
            using (var form = new Form())
            {
                form.Controls.Add(prerequisites.UI);
                form.Show();
                // The OS row shows no warning, in line with the OK module state.
                Assert.False(Product.Find<PreRequisite>(prerequisites.UI, "preReqOS").Warning);
            }
        }

        // SMS add-in: the SMS prerequisites follow the features DISM reports, and enabling one updates the page.
        [Fact]
        public void Sms_EnablingAFeatureThroughTheFlowUpdatesThePage()
        {
            var component = new SmsComponent();
            TestRuntime runtime = Product.Host(component);
            var storage = (MeltaTor.AddIns.SmsToolAddin.Storage)component.Storage;
            IModule prerequisites = component.Modules.Single(m => m.Id == "SMSTOOL.PREREQUISITES");

            // The short host name is the first DNS label; more than 15 characters counts as too
            // long, so "buildagent-0001x" (16) sets the flag.
            string host = System.Net.Dns.GetHostEntry("").HostName.Split('.')[0];
            Assert.Equal(host.Length > 15, storage.HostNameTooLong);
            Assert.True(storage.RequiresMSMQServiceInstallation);
            // The page is in Warning because the MSMQ service feature still has to be installed.
            Assert.Equal(ModuleStateEnum.Warning, prerequisites.ModuleState);

            using (var form = new Form())
            {
                form.Controls.Add(prerequisites.UI);
                form.Show();
                var service = Product.Find<PreRequisite>(prerequisites.UI, "preRequisiteMSMQService");
                Assert.True(service.Warning);
                // The install action is offered only when the host name is short enough.
                Assert.Equal(!storage.HostNameTooLong, service.IsActionShown);

                // The page is not refreshed by hand; the flow run has to update the row itself.
                component.OnRequestEnableMSMQServiceFeature();

                Assert.Empty(runtime.Errors);
                Assert.False(storage.RequiresMSMQServiceInstallation);
                Assert.False(service.Warning);
                Assert.False(service.IsActionShown);

                component.OnRequestDisableMSMQServiceFeature();
                // Update rereads the feature state after the disable, so the requirement and
                // warning come back.
                component.Update();
                Assert.Empty(runtime.Errors);
                Assert.True(storage.RequiresMSMQServiceInstallation);
                Assert.True(service.Warning);
            }
        }

        // SMS add-in: DISM failing with a positive exit code (740, elevation required) is an error,
        // both when switching a feature and when querying it.
        [Fact]
        public void Sms_DismFailingWithAPositiveCodeIsReported()
        {
            var component = new SmsComponent();
            TestRuntime runtime = Product.Host(component);
            string windir = Environment.GetEnvironmentVariable("windir");
            string failing = Path.Combine(Product.Root, "failing-windir");
            Directory.CreateDirectory(Path.Combine(failing, "sysnative"));
            // The script exits with 740, a positive code, and chmod 755 makes it executable.
            File.WriteAllText(Path.Combine(failing, "sysnative", "dism.exe"), "#!/bin/sh\nexit 740\n");
            System.Diagnostics.Process.Start("chmod", "755 " + Path.Combine(failing, "sysnative", "dism.exe")).WaitForExit();
            Environment.SetEnvironmentVariable("windir", failing);
            try
            {
                component.OnRequestDisableMSMQServiceFeature();
                component.Update();
            }
            finally
            {
                // windir is put back even if a call throws, since the variable is process-wide.
                Environment.SetEnvironmentVariable("windir", windir);
            }
            // The count is exact, so an extra or a missing report fails the test.
            Assert.Equal(2, runtime.Errors.Count);
        }

        // The flow runs the handler of the event set in the storage, after the base flow, and
        // reports both levels' steps as progress of the one run.
        [Fact]
        public void Flow_RunsTheEventHandlerAndReportsProgress()
        {
            var component = new SmsComponent();
            TestRuntime runtime = Product.Host(component);
            // Progress recorded while hosting is cleared, so only this flow's entries are checked.
            runtime.Progress.Clear();

            component.OnRequestEnableMSMQTriggersFeature();

            Assert.False(((MeltaTor.AddIns.SmsToolAddin.Storage)component.Storage).RequiresMSMQTriggersInstallation);
            var texts = runtime.Progress.Select(p => p.Item1).ToList();
            // The base flow's step text must come before the add-in's own step.
            Assert.True(texts.IndexOf("<Detecting Windows Version>") < texts.IndexOf("Enabling MSMQ Triggers Support feature"));
            Assert.Single(texts, t => t == "Enabling MSMQ Triggers Support feature");
            Assert.Contains("Finished installation", texts);
            // Every reported percent, from either flow level, must fall in 0 to 100.
            Assert.All(runtime.Progress, p => Assert.InRange(p.Item2, 0u, 100u));
        }

        // Module states drive the wizard: the page's icon and reason follow the storage.
        [Fact]
        public void Wizard_ShowsModuleStateAndReason()
        {
            var component = new ClientComponent();
            Product.Host(component);
            // The wizard is built from this one component's host alone.
            var hosts = new System.Collections.Generic.List<ComponentHost> { (ComponentHost)component.Host };
            using (var wizard = new WizardForm(hosts))
            {
                TreeNode node = wizard.Tree.Nodes["CLIENT.ROOT"].Nodes["CLIENT.PREREQUISITES"];
                Assert.Equal("OK", node.ImageKey);

                var storage = (MeltaTor.AddIns.ClientAddIn.Storage)component.Storage;
                storage.IsWinKernel62OrGreater = false;
                // UpdateStates re-evaluates the states from the changed storage without running a
                // flow, and the node's icon and tooltip follow.
                wizard.UpdateStates();

                Assert.Equal("Warning", node.ImageKey);
                Assert.Equal(ResourceSharedHelper.PreRequisitesAreNotMet, node.ToolTipText);
                Assert.Equal("OK", WizardForm.StateKey(ModuleStateEnum.STATE_MET));
                // StateKey maps STATE_MET to the same "OK" key and STATE_UNMET to "Warning".
                Assert.Equal("Warning", WizardForm.StateKey(ModuleStateEnum.STATE_UNMET));
            }
        }

        [Fact]
        public void PreRequisite_ShowsItsActionOnlyWhenActive()
        {
            var row = new PreRequisite { ActionCaption = "Install", AlternativeActionCaption = "Uninstall", ActionVisible = true };
            Assert.True(row.IsActionShown);

            // NotActive hides the action even though ActionVisible is set.
            row.NotActive = true;
            Assert.False(row.IsActionShown);

            row.Active = true;
            row.AlternativeActionView = true;
            Assert.True(row.IsActionShown);
            // Active brings the action back, and AlternativeActionView switches the shown caption
            // to the alternative one.
            Assert.Equal("Uninstall", row.ShownActionCaption);

            row.ActionNotVisible = true;
            // ActionNotVisible hides the action again while the row is active.
            Assert.False(row.IsActionShown);
        }

        [Fact]
        public void LanguageHelper_ReadsTheDisplayDescriptionDefaults()
        {
            var language = new LanguageHelper<OperationFlowSMSBase>();
            // A known operation name gives its default display text.
            Assert.Equal("<Checking MSMQ availability>", language.GetDisplayDescription("IsMSMQFeatureInstalled"));
            // FlowImpl gives the type's full name joined to the method name with "::".
            Assert.Equal("MeltaTor.AddIns.SmsToolAddin.OperationFlowSMSBase::FlowImpl", language.GetDisplayDescription("FlowImpl"));
            // An unknown name throws instead of giving a default.
            Assert.Throws<ArgumentException>(() => language.GetDisplayDescription("NoSuchOperation"));
        }

        // Shared: the new store password must have the edition's minimum length.
        [Fact]
        public void SetCredentials_RefusesAPasswordShorterThanTheEditionMinimum()
        {
            // Initialize sets the edition values, here a minimum password length of 8.
            OEMHelper.Initialize();
            Assert.Equal(8, OEMHelper.MinPasswordLength);

            using (var dialog = new SetCredentialsUI())
            {
                dialog.Show();
                var button = Product.Find<Button>(dialog, "btnOK");
                Product.Find<TextBox>(dialog, "txtPassword1").Text = "short";
                Product.Find<TextBox>(dialog, "txtPassword2").Text = "short";
                // The message list is taken before the click and checked after it, so it receives
                // the texts of modals closed during the click.
                var messages = Product.CloseModals();
                button.PerformClick();

                Assert.Contains(messages, m => m.Contains("8"));
                // After the refusal, Password stays null.
                Assert.Null(dialog.Password);

                Product.Find<TextBox>(dialog, "txtPassword1").Text = "longenough";
                Product.Find<TextBox>(dialog, "txtPassword2").Text = "longenough";
                button.PerformClick();
                Assert.Equal("longenough", dialog.Password);
                // Two matching 10-character passwords pass, and the dialog closes with OK.
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
        }
    }
}
