using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using BPAClientControl.BPAViewModel.Components;
using BPAClientControl.Services;
using BPAClientServices.Model;
using FennoRen.Bpa.BpaApi;
using Microsoft.Win32;

namespace BPAClientHost
{
    /// <summary>The client's own settings (handed to the views through ISystemConfiguration).</summary>
    public class ClientConfig : IClientConfig
    {
    }

    /// <summary>
    /// What the views read of the connected system: the tools (the registered action tools and
    /// the decision tool) with their modules, the licence keys, maintenance and the OEM data of
    /// the session.
    /// </summary>
    public class SystemConfiguration : ISystemConfiguration
    {
        private readonly IBpaSession _session;
        private readonly IToolModulesDescriptors _descriptors;
        private readonly BPAToolModuleDescriptorDecision _decision;
        private IReadOnlyList<ToolModuleBase> _toolsModules;

        public SystemConfiguration(IBpaSession session, IClientConfig client, IToolModulesDescriptors descriptors, BPAToolModuleDescriptorDecision decision)
        {
            _session = session;
            Client = client;
            _descriptors = descriptors;
            _decision = decision;
            RefreshTools();
        }

        public IClientConfig Client { get; }

        public IReadOnlyList<ToolModuleBase> ToolsModules => _toolsModules;

        public IList<ToolModuleDescriptorBase> Tools { get; set; }

        public ILicenseKeys LicenseKeys => _session.LicenseKeys;

        public IMaintenance Maintenance => _session.Maintenance;

        public object OEM => _session.OemInformation;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Reads the tools again (after a licence change) and makes their modules.</summary>
        public void RefreshTools()
        {
            var tools = new List<ToolModuleDescriptorBase> { _decision };
            tools.AddRange(_descriptors.Get("Providers"));
            Tools = tools;
            _toolsModules = tools.Select(t => t.CreateToolModule()).ToList();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Tools)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ToolsModules)));
        }
    }

    /// <summary>
    /// The command and callback ports the client connects with, kept in the client's registry
    /// key (HKCU); a port not yet set reads as 0.
    /// </summary>
    public class PortDataManager
    {
        private const string KeyPath = @"SOFTWARE\Allador Software\TaskCentre\Client";

        public int ReadCommandPort() => Read("CommandPort");

        public int ReadCallbackPort() => Read("CallbackPort");

        public void WritePorts(int callbackPort, int commandPort)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue("CommandPort", commandPort, RegistryValueKind.DWord);
                key.SetValue("CallbackPort", callbackPort, RegistryValueKind.DWord);
            }
        }

        private static int Read(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return key?.GetValue(name) is int value ? value : 0;
            }
        }
    }

    internal static class NativeMethods
    {
        /// <summary>Loads a DLL; throws when it cannot be loaded.</summary>
        public static IntPtr LoadLibrary(string fileName)
        {
            var handle = LoadLibraryW(fileName);
            if (handle == IntPtr.Zero)
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            return handle;
        }

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryW(string lpFileName);
    }
}
