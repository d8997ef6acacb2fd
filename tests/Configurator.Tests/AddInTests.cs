/*
 * These tests host three add-ins (MSRS, Crystal and the SQL trigger add-in) through the Product
 * helpers. Product.Package registers installer packages, Product.Host initialises a component and
 * returns a TestRuntime whose Errors list collects reported errors. answerLicence hands
 * Product.OnModal a callback for the licence form, and each test calls it before the install
 * method that shows that form. Machine state the tests change (an environment variable, SQL Server
 * registry keys, an installed package) is put back in finally blocks or unload handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MeltaTor.AddIns.Crystal;
using MeltaTor.AddIns.SQLTriggerAddIn;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using Microsoft.Win32;
using MSRSAddIn;
using MSRSAddIn.Helpers;
using Xunit;

namespace Configurator.Tests
{
    public class AddInTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so Product.Ensure runs before every test.
        /// </summary>
        public AddInTests()
        {
            Product.Ensure();
        }

        private static void answerLicence(bool accept)
        {
            // The callback gets the modal form and answers it by its control names, either
            // accepting or cancelling.
            Product.OnModal(form =>
            {
                if (accept)
                {
                    Product.Find<CheckBox>(form, "chkAccept").Checked = true;
                    Product.Find<Button>(form, "btnOK").PerformClick();
                }
                else
                {
                    // Declining leaves the acceptance box unticked and just cancels.
                    Product.Find<Button>(form, "btnCancel").PerformClick();
                }
            });
        }

        // The runtimes are installed only after their licence is accepted, and removed again.
        [Fact]
        public void Msrs_InstallsAfterTheLicenceIsAcceptedAndUninstalls()
        {
            // Each package is given a product code, a product name and a version; the SQL CLR
            // version string is the one later read back as SqlClrTypesVersion.
            Product.Package(@"CLRTools/Run Microsoft Reporting Services/SQLSysClrTypes.msi", "{CLR-2017}", "Microsoft System CLR Types for SQL Server 2017", "14.0.1000.169");
            Product.Package(@"CLRTools/Run Microsoft Reporting Services/ReportViewer.msi", "{RV-2017}", "Microsoft Report Viewer 2017 Runtime", "15.0.1404.0");
            var component = new MSRSComponent();
            TestRuntime runtime = Product.Host(component);
            var storage = (MSRSAddIn.Storage)component.Storage;
            // Before any install, the storage reports that no report viewer is present.
            Assert.True(storage.IsNoReportViewerInstalled);

            answerLicence(true);
            component.OnInstallSqlClrTypes();
            Assert.True(storage.IsSqlClrTypesInstalled);
            Assert.Equal("14.0.1000.169", storage.SqlClrTypesVersion);

            // A declined licence must leave the report viewer uninstalled, so the accepted install
            // below is the first one.
            answerLicence(false);
            component.OnInstallReportViewer();
            Assert.False(storage.IsReportViewerInstalled);

            answerLicence(true);
            component.OnInstallReportViewer();
            Assert.True(storage.IsReportViewerInstalled);
            Assert.True(storage.CanUninstallReportViewer);
            // The prerequisites module turns Configured once both runtimes are installed.
            Assert.Equal(ModuleStateEnum.Configured, component.Modules.Single(m => m.Id == "MSRS.PREREQUISITES").ModuleState);

            component.OnUninstallReportViewer();
            Assert.False(storage.IsReportViewerInstalled);
            // Errors is checked across every install and uninstall step above, not just the last.
            Assert.Empty(runtime.Errors);

            // The runtime the product installed is gone after an upgrade: it is installed again.
            PackageHelper.SetReportViewerInstalledWithTc(true);
            var upgraded = new MSRSComponent();
            // A new component is hosted in AfterUpgrade mode, so the reinstall comes from
            // initialisation and not from the first component's state.
            Product.Host(upgraded, ComponentInitMode.AfterUpgrade);
            Assert.True(((MSRSAddIn.Storage)upgraded.Storage).IsReportViewerInstalled);
        }

        [Fact]
        public void Msrs_NeedsWindowsInstaller45()
        {
            var storage = new MSRSAddIn.Storage();
            // RefreshWindowsInstaller writes its finding into the storage passed here.
            var operations = new MSRSAddIn.InternalOperations(storage);
            try
            {
                // With 4.0.6001 the version is below 4.5 and the flag stays false; with 4.5.6001
                // it is reached and the flag turns true.
                Environment.SetEnvironmentVariable("TC_MSI_VERSION", "4.0.6001");
                operations.RefreshWindowsInstaller();
                Assert.False(storage.IsWindowsInstaller45OrAboveFound);

                Environment.SetEnvironmentVariable("TC_MSI_VERSION", "4.5.6001");
                operations.RefreshWindowsInstaller();
                Assert.True(storage.IsWindowsInstaller45OrAboveFound);
            }
            finally
            {
                // Setting the variable to null removes it, so later tests do not inherit the
                // version.
                Environment.SetEnvironmentVariable("TC_MSI_VERSION", null);
            }
        }

        // An earlier release's runtime is told apart, and the built-in one is installed and removed.
        [Fact]
        public void Crystal_TellsRuntimesApartAndInstallsTheBuiltInOne()
        {
            // An older runtime package (13.0.22.2668) with the same product name is installed
            // directly; a result of 0 means the install succeeded.
            string old = Product.Package("packages/CR22.msi", "{CR-22}", RuntimeVersions.RuntimeProductName + " (64-bit)", "13.0.22.2668");
            Assert.Equal(0u, WindowsInstallerHelper.InstallPackage(old, ""));
            // The built-in package (13.0.26.3434) is only registered here, not installed.
            Product.Package(@"CLRTools/Run Crystal Report/CRRuntime.msi", "{CR-26}", RuntimeVersions.RuntimeProductName + " (64-bit)", "13.0.26.3434");
            try
            {
                var component = new CrystalComponent();
                TestRuntime runtime = Product.Host(component);
                var storage = (MeltaTor.AddIns.Crystal.Storage)component.Storage;

                // After hosting, the directly installed older package is reported through
                // Is49BuiltInRuntimeInstalled, while the current runtime counts as not installed.
                Assert.True(storage.Is49BuiltInRuntimeInstalled);
                Assert.False(storage.IsCurrentCrystalRuntimeInstalled);
                Assert.True(storage.CanInstallBuiltinRuntime);
                // The redirect read for iwtskcntr.exe is checked against 13.0.4000.0.
                Assert.Equal("13.0.4000.0", storage.RedirectedRuntimeVersions["iwtskcntr.exe"]);

                component.InstallBuiltinRuntime();
                Assert.True(storage.IsBuiltInRuntimeInstalled);
                Assert.True(storage.CanUninstallBuiltinRuntime);
                // After the built-in install, the visible .NET runtime version is the built-in
                // package's 13.0.26.3434.
                Assert.Equal("13.0.26.3434", storage.VisibleNETRuntimeVersion);

                component.UninstallBuiltinRuntime();
                Assert.False(storage.IsCurrentCrystalRuntimeInstalled);
                // Uninstalling removes only the built-in runtime; the older package is still
                // reported.
                Assert.True(storage.Is49BuiltInRuntimeInstalled);
                Assert.Empty(runtime.Errors);
            }
            finally
            {
                // The older package is removed by its product code whatever the assertions did.
                WindowsInstallerHelper.UninstallProduct("{CR-22}");
            }
        }

        // The global page and one page per SQL Server instance, each with its own state.
        [Fact]
        public void SqlTrigger_ShowsOnePagePerInstanceWithItsState()
        {
            const string sqlKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
            // The instances registered on this machine (stubs/SqlServer) are put back when the tests end.
            var registered = new System.Collections.Generic.Dictionary<string, object>();
            // OpenSubKey gives null when the key is missing; the null checks then turn that into
            // an empty list, so nothing is restored.
            using (RegistryKey names = Registry.LocalMachine.OpenSubKey(sqlKey + @"\Instance Names\SQL"))
            {
                foreach (string name in names?.GetValueNames() ?? new string[0])
                {
                    registered[name] = names.GetValue(name);
                }
            }
            // restore deletes the whole Instance Names tree and writes back the saved values. It
            // is hooked to DomainUnload and ProcessExit, so it runs when the test run ends rather
            // than at the end of this test.
            EventHandler restore = (s, e) =>
            {
                Registry.LocalMachine.DeleteSubKeyTree(sqlKey + @"\Instance Names", false);
                foreach (var instance in registered)
                {
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + sqlKey + @"\Instance Names\SQL", instance.Key, instance.Value);
                }
            };
            AppDomain.CurrentDomain.DomainUnload += restore;
            AppDomain.CurrentDomain.ProcessExit += restore;
            // Passing false means a missing tree is not an error; the tree is cleared so only the
            // two instances below exist.
            Registry.LocalMachine.DeleteSubKeyTree(sqlKey + @"\Instance Names", false);
            // MSSQLSERVER is registered as version 14.0.1000.169 and OLDSQL as 10.50.1600.1.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + sqlKey + @"\Instance Names\SQL", "MSSQLSERVER", "MSSQL14.MSSQLSERVER");
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + sqlKey + @"\Instance Names\SQL", "OLDSQL", "MSSQL10.OLDSQL");
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + sqlKey + @"\MSSQL14.MSSQLSERVER\MSSQLServer\CurrentVersion", "CurrentVersion", "14.0.1000.169");
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + sqlKey + @"\MSSQL10.OLDSQL\MSSQLServer\CurrentVersion", "CurrentVersion", "10.50.1600.1");
            // Their services, as stubs/SqlServer registers them with the Service Control Manager stand-in.
            string services = Path.Combine(Product.Root, "state", "services");
            // Each file in this folder is named after a service and holds its state, display name
            // and command line, separated by '|'.
            Directory.CreateDirectory(services);
            File.WriteAllText(Path.Combine(services, "MSSQLSERVER"), "running|SQL Server (MSSQLSERVER)|sqlservr.exe -sMSSQLSERVER");
            // The named instance's service takes the MSSQL$ prefix and is stopped, unlike the
            // default instance.
            File.WriteAllText(Path.Combine(services, "MSSQL$OLDSQL"), "stopped|SQL Server (OLDSQL)|sqlservr.exe -sOLDSQL");

            var component = new SQLTriggerComponent();
            Product.Host(component);

            Assert.Equal(ModuleStateEnum.STATE_MET, component.Modules.Single(m => m.Id == "SQLTRIGGER.PREREQUISITES").ModuleState);
            // The page ids are built from the instance names; Single fails if an instance has no
            // page or more than one.
            IModule current = component.Modules.Single(m => m.Id == MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequsitesInstance.PreRequsitesInstance.BuildModuleID(SQLTriggerComponent.ModuleIdSuffix("MSSQLSERVER")));
            IModule old = component.Modules.Single(m => m.Id == MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequsitesInstance.PreRequsitesInstance.BuildModuleID(SQLTriggerComponent.ModuleIdSuffix("OLDSQL")));
            Assert.Equal(ModuleStateEnum.STATE_MET, current.ModuleState);
            // OLDSQL is unmet; on its page both the version row and the service row show warnings.
            Assert.Equal(ModuleStateEnum.STATE_UNMET, old.ModuleState);

            using (var form = new Form())
            {
                // The page is put on a shown form before its rows are read.
                form.Controls.Add(old.UI);
                form.Show();
                Assert.Equal("OLDSQL", ((MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequsitesInstance.PreRequsitesInstanceUI)old.UI).InstanceName);
                Assert.True(Product.Find<PreRequisite>(old.UI, "preReqVersion").Warning);
                Assert.True(Product.Find<PreRequisite>(old.UI, "preReqService").Warning);
            }
        }
    }
}
