/*
 * Sets up the machine state that IIS detection and logon checks read, meaning registry keys and
 * state files under Product.Root, then drives the shared operations against it and asserts on what
 * they report. WebAppStorage is the one storage object that both the IIS detection flow and
 * WebModuleOperations fill in and read. Within the IIS test, each operation therefore sees what
 * the flow and the earlier operations stored. Product.Ensure runs in the constructor, which xUnit
 * calls once per test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using MeltaTor.Shared.OperationFlows;
using MeltaTor.Shared.Operations;
using MeltaTor.Shared.Storages;
using Microsoft.Win32;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>A web application's storage, as an add-in with a web module has one.</summary>
    public class WebAppStorage : BaseInfoStorage, IBaseWebApplicationStorage, IBaseExtendedIISInfoStorage
    {
        /// <summary>
        /// The flow sets one group of detection flags per IIS generation; the IIS test asserts only
        /// the IIS7 group.
        /// </summary>
        public bool IsIIS5Installed { get; set; }
        public bool IsIIS6Installed { get; set; }
        public bool IsIIS7Installed { get; set; }
        public bool IsWebServerInstalled { get; set; }
        public bool IsIIS5NETAccessible { get; set; }
        public bool IsIIS6NETAccessible { get; set; }
        public bool IsIIS7NETAccessible { get; set; }
        public bool AreIIS5NETPermissionsSet { get; set; }
        public bool AreIIS6NETPermissionsSet { get; set; }
        public bool AreIIS7NETPermissionsSet { get; set; }
        public bool IsIIS6ManagementCompatibility { get; set; }
        public string ApplicationName => "TestPortal";
        public string DefaultDocumentName => "default.aspx";
        public string UISelectedWebSite { get; set; }
        public string WebSite { get; set; }
        public string OldWebSite { get; set; }
        public string Location { get; set; }
        public bool ApplicationExists { get; set; }
        public string RegistryValueNameForWebSite => "TestPortalWebSite";
        public string RegistryValueNameForPhysicalPath => "TestPortalPath";
        /// <summary>
        /// Filled by GetWebSites; the test expects exactly one entry, since Single() throws on zero
        /// or several.
        /// </summary>
        public List<string> WebSites { get; set; }
    }

    public class SharedTests
    {
        public SharedTests()
        {
            Product.Ensure();
        }

        // IIS is detected, and a web application is created, found and removed again.
        [Fact]
        public void Iis_DetectsAndCreatesAndRemovesAWebApplication()
        {
            // IIS 10 and ASP.NET 4 as they register themselves; appcmd.exe (stubs/IIS) sits beside the tests.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\InetStp", "MajorVersion", 10);
            // InstallPath points at the test output directory, so lookups under the IIS install
            // path resolve to files beside the test binaries.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\InetStp", "InstallPath", AppDomain.CurrentDomain.BaseDirectory);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\ASP.NET\4.0.30319.0", "Path", @"C:\Windows\Microsoft.NET\Framework64\v4.0.30319");
            // Cleanup waits for process exit, so the keys stay for the rest of the run; passing
            // false makes DeleteSubKeyTree skip a key that is already gone instead of throwing.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\InetStp", false);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\ASP.NET\4.0.30319.0", false);
            // Each line is key=value, with the value's fields split by '|': one site with its
            // physical root under Product.Root/wwwroot, and one restriction entry with its flag
            // set to true.
            Directory.CreateDirectory(Path.Combine(Product.Root, "state", "iis"));
            File.WriteAllLines(Path.Combine(Product.Root, "state", "iis", "iis.txt"), new[]
            {
                "site=Default Web Site|" + Path.Combine(Product.Root, "wwwroot"),
                @"restriction=%windir%\Microsoft.NET\Framework64\v4.0.30319\aspnet_isapi.dll|true"
            });
            // The flow is handed a storage whose Event is the refresh request, together with a new
            // TestRuntime.
            var storage = new WebAppStorage { Event = EventsDictionary.REQUEST_REFRESHING_DATA };
            new BaseExtendedIISInfoOperationFlow<WebAppStorage>().FlowImpl(storage, new TestRuntime());

            // With MajorVersion 10 in the registry, detection is expected to report through the
            // IIS7 flags.
            Assert.True(storage.IsIIS7Installed);
            Assert.True(storage.IsWebServerInstalled);
            Assert.True(storage.IsIIS7NETAccessible);
            Assert.True(storage.AreIIS7NETPermissionsSet);

            var operations = new WebModuleOperations(storage);
            operations.GetWebSites();
            // The single listed site is set as the user's choice before the application is
            // created.
            storage.UISelectedWebSite = storage.WebSites.Single();
            operations.CreateApp();
            operations.SetAppConfig();
            operations.SaveWebSite();
            // These reads come after the writes, and the assertions below expect them to refill
            // WebSite, ApplicationExists and Location from what was saved.
            operations.GetRegistrationData();
            operations.CheckAppExistence();
            operations.GetApplicationLocation();
            Assert.Equal("Default Web Site", storage.WebSite);
            Assert.True(storage.ApplicationExists);
            Assert.True(Directory.Exists(storage.Location));

            // Location is not read again after DestroyApp, so the last assertion checks that the
            // earlier path was removed; CheckAppExistence runs again to refresh ApplicationExists.
            operations.DestroyApp();
            operations.CheckAppExistence();
            Assert.False(storage.ApplicationExists);
            Assert.False(Directory.Exists(storage.Location));
        }

        // Service and interactive logons are checked against the account's rights.
        [Fact]
        public void Logon_ChecksTheAccountTheWayItIsWritten()
        {
            // Each line is account|password|rights, with the rights comma-separated: the
            // down-level name has only the service right, and the user-principal-name form has
            // both.
            File.WriteAllLines(Path.Combine(Product.Root, "state", "accounts.txt"), new[]
            {
                @"TESTDOM\svc|s3cret|service", "svc@testdom.example|s3cret|service,interactive"
            });

            Assert.True(SecurityHelper.CheckLogonService(@"TESTDOM\svc", "s3cret"));
            // A wrong password fails, and so does a correct password for a logon type the account
            // lacks.
            Assert.False(SecurityHelper.CheckLogonService(@"TESTDOM\svc", "wrong"));
            Assert.False(SecurityHelper.CheckLogonInteractive(@"TESTDOM\svc", "s3cret"));
            Assert.True(SecurityHelper.CheckLogonInteractive("svc@testdom.example", "s3cret"));
        }
    }
}
