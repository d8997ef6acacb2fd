/*
 * Defines the contract view models use to read a system's client settings, tool modules, license
 * keys, maintenance and OEM data, with change notification, plus a factory delegate that supplies
 * an instance and an enum of export kinds.
 */
using BPAClientControl.BPAViewModel.Components;
using BPAClientServices.Model;
using FennoRen.Bpa.BpaApi;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BPAClientControl.BPAViewModel.Components
{
    public interface ISystemConfiguration
    {
        IClientConfig Client { get; }
        IReadOnlyList<ToolModuleBase> ToolsModules { get; }
        /// <summary>
        /// The only settable member, so callers can replace the tool descriptor list.
        /// </summary>
        IList<ToolModuleDescriptorBase> Tools { get; set; }
        ILicenseKeys LicenseKeys { get; }
        IMaintenance Maintenance { get; }
        /// <summary>
        /// Original Equipment Manufacturer object.
        /// </summary>
        object OEM { get; }
        event PropertyChangedEventHandler PropertyChanged;
        void RefreshTools();
    }

    public delegate ISystemConfiguration SystemConfigurationFactory();
}

namespace BPAClientControl.BPAViewModel.ImportExport
{
    /// <summary>
    /// Distinguishes exporting a task from exporting a connection.
    /// </summary>
    internal enum ExportType
    {
        Task, 
        Connection
    }
}
