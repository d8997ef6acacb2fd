/*
 * Tests a server configuration add-in through ServerFixture's members: the Storage settings
 * object, the Component and its modules by name, named actions run through Run, and a Host that
 * collects errors and progress texts. Each test sets Storage values the way the add-in's pages
 * would, or picks a store through the fixture's helpers. It then runs a module, an action or a
 * save, and checks the store engine's configuration and files, the services, the registry or
 * Host.Errors. Some tests also drive real WinForms pages or the wizard form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MeltaTor.AddIns.ServerAddIn;
using MeltaTor.AddIns.ServerAddIn.Exceptions;
using MeltaTor.HostApp.Internals;
using MeltaTor.HostApp.Internals.Core;
using MeltaTor.HostApp.Internals.WinForms;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using StoreEngineStandIn;
using Xunit;

namespace ServerAddIn.Tests
{
    public class ServerAddInTests : ServerFixture
    {
        [Fact]
        public void Prerequisites_UnsupportedSystemDisablesTheStorePages()
        {
            // With both flags false, the system is unsupported. The prerequisites page warns, the
            // configuration page is disabled, and the SQL login page gives the unmet-prerequisites
            // reason.
            Storage.IsWinKernel62OrGreater = false;
            Storage.IsWindows81x64 = false;

            Assert.Equal(ModuleStateEnum.Warning, Module("SERVER.PREREQUISITES").ModuleState);
            Assert.False(Module("SERVER.CONFIGURATION").IsModuleEnabled);
            Assert.Equal(ResourceSharedHelper.PreRequisitesAreNotMet, Module("SERVER.SQLLOGINDETAILS").DisableReason);

            // With the kernel flag true, the prerequisites page reports OK and configuration is
            // enabled again.
            Storage.IsWinKernel62OrGreater = true;
            Storage.IsWindows8 = false;

            Assert.Equal(ModuleStateEnum.OK, Module("SERVER.PREREQUISITES").ModuleState);
            Assert.True(Module("SERVER.CONFIGURATION").IsModuleEnabled);
        }

        [Fact]
        public void StoreChoice_UnconfiguredServerOffersSqlThenInternalPages()
        {
            Storage.IsWinKernel62OrGreater = true;

            // A server with no store is offered a new SQL store.
            Assert.False(Storage.IsStoreConfigured);
            Assert.True(Storage.UIModifyStoreSettings);
            Assert.True(Module("SERVER.SQLLOGINDETAILS").IsModuleEnabled);
            Assert.True(Module("SERVER.SQLSTORELOCATION").IsModuleEnabled);
            Assert.False(Module("SERVER.INTERNALSTORELOCATION").IsModuleEnabled);
            // Applying ?? "" on both sides treats a null name and an empty name as equal.
            Assert.Equal(OEMHelper.DefaultSQLStoreDBName ?? "", Storage.UISQLDatabaseName ?? "");
            // Required fields count as entered only once a store option is chosen, as the assert
            // after ChooseOption shows.
            Assert.False(Component.AreRequiredDataFieldsEntered);

            ChooseOption(internalStore: true);

            Assert.True(Module("SERVER.INTERNALSTORELOCATION").IsModuleEnabled);
            Assert.Equal("<Not set to SQL store option>", Module("SERVER.SQLLOGINDETAILS").DisableReason);
            Assert.True(Component.AreRequiredDataFieldsEntered);
        }

        [Fact]
        public void Pages_ShowAndWriteBackTheStorage()
        {
            ChooseSqlStore();
            // Every module's page is placed on one shown form, so the asserts can check that
            // editing a control writes to Storage at once.
            using (var form = new System.Windows.Forms.Form())
            {
                foreach (IModule module in Component.Modules)
                {
                    form.Controls.Add(module.UI);
                }
                form.Show();

                var database = TestHost.Find<System.Windows.Forms.TextBox>(form, "txtDatabase");
                Assert.Equal("TCStore", database.Text);
                database.Text = "OtherStore";
                Assert.Equal("OtherStore", Storage.UISQLDatabaseName);

                TestHost.Find<System.Windows.Forms.RadioButton>(form, "rbConnectOrCreateInternalStore").Checked = true;
                Assert.True(Storage.UIIsConnectOrCreateInternalStore);
                Assert.False(Storage.UIIsConnectOrCreateSQLStore);

                // Leaving the store as it is disables the store options.
                TestHost.Find<System.Windows.Forms.CheckBox>(form, "chkModifyStoreSettings").Checked = false;
                // Pending messages are processed before the Enabled state of the radio button is
                // checked.
                System.Windows.Forms.Application.DoEvents();
                Assert.False(Storage.UIModifyStoreSettings);
                Assert.False(TestHost.Find<System.Windows.Forms.RadioButton>(form, "rbConnectOrCreateSQLStore").Enabled);
            }
        }

        [Fact]
        public void SqlLoginDetails_NextValidatesTheConnection()
        {
            ChooseSqlStore("wrong");

            // With the wrong password, Next records exactly one SQLAuthenticationException. With
            // "secret", it records nothing.
            Module("SERVER.SQLLOGINDETAILS").OnNextClicked();

            var error = Assert.IsType<SQLAuthenticationException>(Assert.Single(Host.Errors));
            Assert.Equal("<SQL Server login failed. Check the SQL login and password.>", error.Message);

            Host.Errors.Clear();
            Storage.UISQLPassword = "secret";
            Module("SERVER.SQLLOGINDETAILS").OnNextClicked();
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SaveChanges_CreatesSqlStoreAtItsFileLocationsAndStartsServices()
        {
            string dataLocation = Path.Combine(Root, "sqldata");
            ChooseSqlStore();
            // Overriding the default location makes the new database file TCStore.mdf appear in
            // dataLocation.
            Storage.UIOverriddenDefaultSQLStoreLocationDatabase = true;
            Storage.UISQLStoreLocationDatabase = dataLocation;

            SaveNewStore();

            Assert.Empty(Host.Errors);
            Assert.Equal(StoreMode.SQL, StoreHelper.GetStoreMode());
            Assert.True(File.Exists(Path.Combine(dataLocation, "TCStore.mdf")));
            Assert.Equal(StoreMode.SQL, Storage.StoreType);
            Assert.Equal(@"SQLHOST\TC", Storage.SQLServer);
            Assert.True(ServicesHelper.CoreServicesStarted());
            // After a SQL store is set up, the scheduler service's command line ends with
            // /scheduler:SQL.
            Assert.EndsWith(" /scheduler:SQL", SchedulerCommandLine);
            Assert.False(Storage.UIModifyStoreSettings);
            Assert.Equal(RequestedRestartLevel.None, Storage.RestartLevel);
        }

        [Fact]
        public void SaveChanges_CreatesInternalStoreThenMigratesItToSql()
        {
            string location = Path.Combine(Root, "internal");
            ChooseInternalStore(location);
            SaveNewStore();
            Assert.Empty(Host.Errors);
            Assert.Equal(StoreMode.Internal, Storage.StoreType);
            Assert.Equal(location, Storage.InternalLocation);
            // This file in the internal store must turn up, with the same text, in the SQL store's
            // folder after migration.
            File.WriteAllText(Path.Combine(location, "config.store"), "task=1");

            ChooseSqlStore();
            ChooseOption(intToSql: true);
            Run("SAVE_CHANGES");

            Assert.Empty(Host.Errors);
            Assert.Equal(StoreMode.SQL, Storage.StoreType);
            string sqlStore = StoreEngine.StoreFolder(StoreEngine.ReadConfiguration());
            Assert.Equal("task=1", File.ReadAllText(Path.Combine(sqlStore, "config.store")));
            Assert.Contains(Host.Progress, p => p.StartsWith("<Migrating Config Store>: "));
            Assert.True(ServicesHelper.CoreServicesStarted());
            Assert.EndsWith(" /scheduler:SQL", SchedulerCommandLine);

            // A second migration into the same, now filled, database is refused.
            ChooseInternalStore(Path.Combine(Root, "internal2"));
            // Migrating back to a new internal store leaves the SQL database filled, so the next
            // migration into it fails with StoreNotEmptyException.
            ChooseOption(sqlToInt: true);
            Run("SAVE_CHANGES");
            Assert.Empty(Host.Errors);
            ChooseSqlStore();
            ChooseOption(intToSql: true);
            Run("SAVE_CHANGES");
            Assert.IsType<StoreNotEmptyException>(Assert.Single(Host.Errors));
        }

        [Fact]
        public void SaveChanges_AdministratorPasswordShorterThanEditionMinimumIsRefused()
        {
            // With a minimum of 8, "short" (5 characters) is refused and the message names the
            // minimum, while "longenough" (10 characters) is accepted.
            SetMinPasswordLength(8);
            Storage.UIAdministratorLogin = "administrator";
            Storage.UIAdministratorPassword = "short";
            var operations = new InternalOperations(Storage);

            var error = Assert.Throws<AdministratorPasswordTooShortException>(() => operations.SetAdministrativeCredentials());
            Assert.Contains("8", error.Message);

            Storage.UIAdministratorPassword = "longenough";
            operations.SetAdministrativeCredentials();
            Assert.Equal("administrator", StoreEngine.ReadConfiguration().AdministratorLogin);
        }

        [Fact]
        public void ComException_EngineFailuresMapToTheAddInsExceptions()
        {
            Storage.UIIsSQLAuthentication = true;
            Storage.UISQLLogin = "sa";
            Storage.UISQLPassword = "secret";
            Storage.UISQLServer = "NOSUCHHOST";
            Run("VALIDATE_SQL_CONNECTION");
            // Errors build up in Host.Errors across these steps, so each check reads the newest
            // one with Last().
            Assert.IsType<SQLConnectionException>(Host.Errors.Last());

            Storage.UISQLServer = @"SQLHOST\TC";
            Storage.UIIsWindowsAuthentication = true;
            Run("VALIDATE_SQL_CONNECTION");
            Assert.IsType<WindowsAuthenticationPermissionException>(Host.Errors.Last());

            // A login that may connect but not create databases cannot set up a new store.
            ChooseSqlStore();
            Storage.UISQLLogin = "reader";
            Storage.UISQLPassword = "pw";
            SaveNewStore();
            Assert.IsType<InsufficientPermissionException>(Host.Errors.Last());

            // Codes the add-in does not know stay COMExceptions.
            Storage.UIResilienceMasterServer = "NOSUCHMASTER";
            // AnswerDialog supplies the administrator login that the sync asks for.
            Host.AnswerDialog = TestHost.AdminLogin("administrator", "x");
            Component.OnSyncStores();
            Assert.IsType<COMException>(Host.Errors.Last());
        }

        [Fact]
        public void SynchroniseStores_CopiesTheMastersStoreWithItsAdministratorLogin()
        {
            string location = Path.Combine(Root, "slave");
            ChooseInternalStore(location);
            Storage.UIIsResiliencePair = true;
            Storage.UIIsResilienceSlave = true;
            Storage.UIResilienceMasterServer = "MASTER1";
            SaveNewStore();
            Assert.Empty(Host.Errors);
            Assert.True(Storage.IsResyncAvailable);

            // The master's store is set up in the engine's folder for MASTER1 with an
            // administrator login. Its repository.store must then be copied into the slave's
            // location.
            var master = new StoreConfiguration { Mode = EngineStoreMode.Internal, InternalLocation = StoreEngine.ServerStoreFolder("MASTER1") };
            StoreEngine.SetupStore(master, "administrator", "MasterPw1", false);
            File.WriteAllText(Path.Combine(master.InternalLocation, "repository.store"), "master data");

            Host.AnswerDialog = TestHost.AdminLogin("administrator", "MasterPw1");
            Component.OnSyncStores();

            Assert.Empty(Host.Errors);
            Assert.Equal("master data", File.ReadAllText(Path.Combine(location, "repository.store")));
            Assert.True(ServicesHelper.CoreServicesStarted());
        }

        [Fact]
        public void Maintenance_StartsOrCreatesTheServices()
        {
            ChooseSqlStore();
            SaveNewStore();
            // Deleting the services means maintenance has to create them, not merely start them.
            ServicesHelper.DeleteCoreServices();

            Run("PERFORM_MAINTENANCE");

            Assert.Empty(Host.Errors);
            Assert.True(ServicesHelper.CoreServicesStarted());
        }

        // A store set up but not marked configured gets its maintenance at a normal start of the
        // Configurator, unless /SkipMaintenance is given.
        [Fact]
        public void Start_RunsMaintenanceUnlessSkipped()
        {
            ChooseSqlStore();
            SaveNewStore();
            ServicesHelper.DeleteCoreServices();
            string addIns = Directory.CreateDirectory(Path.Combine(Root, "addins")).FullName;
            // The add-in assembly is copied into a folder of its own, which ComponentsManager
            // loads add-ins from.
            File.Copy(typeof(ServerComponent).Assembly.Location, Path.Combine(addIns, Path.GetFileName(typeof(ServerComponent).Assembly.Location)));

            // The order matters: with skip true first, the deleted services must stay absent. Only
            // the second pass, with skip false, may start them.
            foreach (bool skipMaintenance in new[] { true, false })
            {
                using (var manager = new ComponentsManager())
                {
                    manager.AddInsLoader.AddInsFolder = addIns;
                    manager.Initialize(null, false, false, ComponentInitMode.Normal, false, skipMaintenance);
                    Assert.Equal(!skipMaintenance, ServicesHelper.CoreServicesStarted());
                }
            }
        }

        // OK in the wizard: a save that fails shows its error, keeps the wizard open and does not
        // mark the server configured.
        [Fact]
        public void WizardSave_FailureKeepsTheWizardOpenAndTheServerUnconfigured()
        {
            ChooseSqlStore("wrong");
            var host = new ComponentHost();
            host.Initialize(null, Component, Host, new GlobalStore());
            using (var wizard = new WizardForm(new List<ComponentHost> { host }))
            {
                wizard.Show();
                // This WinForms timer ticks on the UI thread during the modal loop, closing any
                // modal form every 100 ms so that an error dialog from the failed save does not
                // block Save.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal)?.Close();
                timer.Start();

                Assert.False(wizard.Save());
                timer.Stop();

                Assert.IsType<SQLAuthenticationException>(wizard.LastError);
                Assert.True(wizard.Visible);
                // A failed save must not leave the Configured value "1" under the SERVER component
                // key.
                Assert.NotEqual("1", RegistryHelper.ReadRegistryKey(RegistryHelper.MainTCKeyPath + "\\" + RegistryHelper.ComponentsKeyName + "\\SERVER", "Configured"));
            }
        }

        [Fact]
        public void Upgrade_UpgradesTheStoreAndRecreatesTheSqlScheduler()
        {
            ChooseSqlStore();
            SaveNewStore();
            string info = Path.Combine(StoreEngine.StoreFolder(StoreEngine.ReadConfiguration()), "store.info");
            // The version in store.info is set back to 1, so UPGRADE has a store to upgrade, and
            // the assert checks that the current version is written again.
            File.WriteAllText(info, File.ReadAllText(info).Replace("Version=" + StoreEngine.StoreVersion, "Version=1"));

            Run("UPGRADE");

            Assert.Empty(Host.Errors);
            Assert.Contains("Version=" + StoreEngine.StoreVersion, File.ReadAllText(info));
            Assert.True(ServicesHelper.ServiceExists(ServicesHelper.SchedulerServiceName));
        }

        [Fact]
        public void Uninstallation_DeletesTheCoreServices()
        {
            ChooseSqlStore();
            SaveNewStore();

            Run("UNINSTALLATION");

            Assert.False(ServicesHelper.ServiceExists(ServicesHelper.TCServerServiceName));
            Assert.False(ServicesHelper.ServiceExists(ServicesHelper.SchedulerServiceName));
        }

        [Fact]
        public void Services_StopAndStartByOrderKey()
        {
            ChooseSqlStore();
            SaveNewStore();
            var keys = Component.ServiceOrderKeys;

            // Services are stopped in reverse key order. Stopping one that is already stopped
            // returns false, and they are then started in key order.
            Assert.True(Component.StopService(keys[1]));
            Assert.True(Component.StopService(keys[0]));
            Assert.False(Component.StopService(keys[0]));
            Assert.False(ServicesHelper.IsServiceRunning(ServicesHelper.TCServerServiceName));

            Component.StartService(keys[0]);
            Component.StartService(keys[1]);
            Assert.True(ServicesHelper.CoreServicesStarted());
        }
    }
}
