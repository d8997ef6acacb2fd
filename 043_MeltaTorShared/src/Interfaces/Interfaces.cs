using System.Collections.Generic;
using System.Windows.Forms;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Enums;

namespace MeltaTor.Shared.Interfaces
{
    /// <summary>
    /// Progress sink of an operation flow. A flow reports its own steps in percent; the base flows
    /// it chains to report through ProgressObjectForSubflow, or are passed over with SkipSubflow.
    /// </summary>
    public interface IProgressObject
    {
        void UpdateProgress(string text, uint percent);

        void UpdateProgress(string label, string text, uint percent);

        /// <summary>Progress object for the flow one level down (the base flow).</summary>
        IProgressObject ProgressObjectForSubflow();

        /// <summary>Marks as done the given number of flow levels that were not run.</summary>
        void SkipSubflow(uint flowsCount);
    }

    /// <summary>
    /// What a component gets from the host that loaded it.
    /// </summary>
    public interface IComponentHost
    {
        IConfigurationComponent Component { get; }

        /// <summary>All components the host loaded, in order.</summary>
        List<IConfigurationComponent> LoadedComponents { get; }

        /// <summary>Runs the component's operation flow for the event set in its storage.</summary>
        void RunOperationFlow();

        /// <summary>Runs the call on the UI thread and waits for it.</summary>
        void RunInMainThreadSync<T>(Proc<T> proc, T arg);
    }

    public interface IOperationFlow
    {
        IComponentHost Host { get; set; }

        uint FlowsCount(string functionName, string eventName);

        /// <summary>Runs FlowImpl for the event set in the storage.</summary>
        void Run(IBaseInfoStorage storage, IProgressObject progressObject);
    }

    public interface IConfigurationComponent
    {
        string Id { get; }

        string DisplayName { get; }

        double OrderKey { get; }

        bool SkipMaintenance { get; set; }

        IBaseInfoStorage Storage { get; }

        IOperationFlow OperationFlow { get; }

        IComponentHost Host { get; }

        List<IModule> Modules { get; }

        bool IsInstalled { get; }

        List<double> ServiceOrderKeys { get; }

        bool AreRequiredDataFieldsEntered { get; }

        bool IsOperationPending { get; }

        bool RequiresMaintenance { get; }

        void Initialize(IComponentHost host, bool loadBasicDataOnly, ComponentInitMode initMode, bool installerInit);

        void StartService(double orderKey);

        bool StopService(double orderKey);
    }

    /// <summary>
    /// A node of the wizard tree with its page.
    /// </summary>
    public interface IModule
    {
        string Id { get; }

        string ParentId { get; }

        double Order { get; }

        string Name { get; }

        string DisplayName { get; }

        string HelpUrl { get; }

        ModuleStateEnum ModuleState { get; set; }

        bool IsModuleEnabled { get; }

        string WarningReason { get; }

        string DisableReason { get; }

        IConfigurationComponent Component { get; }

        void Initialize(IConfigurationComponent component);

        /// <summary>The page, created on first use.</summary>
        Control UI { get; }

        /// <summary>Updates the page from the storage after a flow ran.</summary>
        void RefreshUI();

        void OnNextClicked();

        event Proc BackgroundOperationStartedEvent;
    }

    /// <summary>A module page bound to its module's storage.</summary>
    public interface IModuleUI
    {
        void Initialize(IConfigurationComponent component, object storage);

        void RefreshData();
    }

    /// <summary>
    /// A component whose modules do not all show the component's storage (for example one page
    /// per instance of something, each with its own storage).
    /// </summary>
    public interface IModuleStorageProvider
    {
        /// <summary>The storage the module shows, or null for the component's storage.</summary>
        object GetModuleStorage(IModule module);
    }

    /// <summary>An exception that tells the host whether to wrap its message in the usual text.</summary>
    public interface IDisplayFormatExceptionController
    {
        bool DefaultDecoration { get; }
    }

    public interface IBaseInfoStorage
    {
        string Event { get; set; }

        string IndicatorFile { get; }

        bool IndicatorFileExists { get; set; }

        bool IsInstalled { get; }

        bool IsConfigured { get; set; }

        bool ArePreRequisitesMet { get; }

        string CompletionMessage { get; set; }

        bool SkipMaintenance { get; set; }

        bool IsWinKernel50OrGreater { get; set; }
        bool IsWinKernel51OrGreater { get; set; }
        bool IsWinKernel60OrGreater { get; set; }
        bool IsWinKernel61OrGreater { get; set; }
        bool IsWinKernel62OrGreater { get; set; }
        bool IsWinKernel10OrGreater { get; set; }
        bool IsWindows2000Svr { get; set; }
        bool IsWindows2003Svr { get; set; }
        bool IsWindows2008Svr { get; set; }
        bool IsWindows2008SvrSP264Bit { get; set; }
        bool IsWindows2008R2Svr { get; set; }
        bool IsWindows2012Svr { get; set; }
        bool IsWindows2012R2Svr { get; set; }
        bool IsWindows2016Svr { get; set; }
        bool IsWindowsXP { get; set; }
        bool IsWindowsVista { get; set; }
        bool IsWindows7 { get; set; }
        bool IsWindows8 { get; set; }
        bool IsWindows81 { get; set; }
        bool IsWindows81x64 { get; set; }
        bool IsWindows10 { get; set; }
        bool IsWindowsServer { get; set; }
        bool IsAboveWindows2000 { get; set; }
    }

    public interface IBaseIISInfoStorage : IBaseInfoStorage
    {
        bool IsIIS5Installed { get; set; }
        bool IsIIS6Installed { get; set; }
        bool IsIIS7Installed { get; set; }
    }

    public interface IBaseExtendedIISInfoStorage : IBaseIISInfoStorage
    {
        bool IsWebServerInstalled { get; set; }
        bool IsIIS5NETAccessible { get; set; }
        bool IsIIS6NETAccessible { get; set; }
        bool IsIIS7NETAccessible { get; set; }
        bool AreIIS5NETPermissionsSet { get; set; }
        bool AreIIS6NETPermissionsSet { get; set; }
        bool AreIIS7NETPermissionsSet { get; set; }
        bool IsIIS6ManagementCompatibility { get; set; }
    }

    public interface IBaseWebApplicationStorage : IBaseIISInfoStorage
    {
        string ApplicationName { get; }
        string DefaultDocumentName { get; }
        string UISelectedWebSite { get; set; }
        string WebSite { get; set; }
        string OldWebSite { get; set; }
        string Location { get; set; }
        bool ApplicationExists { get; set; }
        string RegistryValueNameForWebSite { get; }
        string RegistryValueNameForPhysicalPath { get; }
        List<string> WebSites { get; set; }
    }
}
