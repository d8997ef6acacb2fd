using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RALVANO.StrongTypes
{
    /// <summary>
    /// Sequential layout keeps the fields in declaration order, so the store entry, task name and
    /// task id must not be reordered.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StepEntryInformation
    {
        /// <summary>
        /// Provides access to the store entry of the step that triggered the global settings callbacks.
        /// </summary>
        /// <remarks>
        /// The store entry must not be retained or changed because it is only valid in the context the callback is executed in.
        /// </remarks>
        public IStoreEntry StepStoreEntry;
        /// <summary>
        /// Name of the parent task of the step.
        /// </summary>
        public String ParentTaskName;
        /// <summary>
        /// Id of the parent task of the step.
        /// </summary>
        public int ParentTaskId;
    }

    /// <summary>
    /// Defines the step fail options when the step fails during execution.
    /// </summary>
    public enum StepFailOptions
    {
        /// <summary>
        /// Abort task process when step fails.
        /// </summary>
        Abort = 1,
        /// <summary>
        /// Step fails and processing continues.
        /// </summary>
        Continue = 2,
        // Names other tools use for the same two options.
        AbortOnError = Abort,
        SELECT_SoapFault = Abort,
        eskip = Continue
    }

    /// <summary>
    /// Defines the task fail options when the step fails during execution.
    /// </summary>
    public enum TaskFailOptions
    {
        /// <summary>
        /// Abort task process when step fails.
        /// </summary>
        Abort = 1,
        /// <summary>
        /// Step fails and processing continues.
        /// </summary>
        Continue = 2,
    }

    /// <summary>
    /// Defines the icon types a TIA Portal function can provide. All icons should be provided to the TIA Portal if available.
    /// </summary>
    public enum IconType
    {
        /// <summary>
        /// 16x16 icon type.
        /// </summary>
        Icon16 = 0,
        /// <summary>
        /// 24x24 icon type.
        /// </summary>
        Icon24 = 1,
        /// <summary>
        /// 32x32 icon type.
        /// </summary>
        Icon32 = 2,
        /// <summary>
        /// 48x48 icon type.
        /// </summary>
        Icon48 = 3,
        /// <summary>
        /// 96x96 icon type.
        /// </summary>
        VIconDrawingImg = 4,
        // Names other tools use for the same sizes.
        Image16x16 = Icon16,
        Image24x24 = Icon24,
        Image32x32 = Icon32,
        Image48x48 = Icon48,
        Size16x16Bit32 = Icon16,
        Size24x24Bit32 = Icon24,
        Size32x32Bit32 = Icon32,
        Size48x48Bit32 = Icon48,
        Outlook = Icon24,
        // The native _ICONTYPE values 0 to 3.
        itTeamIcon = 0,
        itCratesIcon = 1,
        itDividerIcon = 2,
        itUserIcon = 3,
    }

    /// <remarks>
    /// All methods of objects provided to a tool instance or handling callbacks directed to a tool instance are not thread-safe.
    /// They must be handled in the context of the thread where TIA Portal is expected to call them back.
    /// </remarks>
    public delegate void ShowStepEditorDelegate(Object managerObject, IWin32Window parentWindowHandle, bool newStep,
        IToolUtilities toolUtilities, IMappableObjects mappableObjects, IToolMemoryConfig toolMemoryConfig, ref IntPtr newWindowHandle);
    /// <summary>
    /// Allows a tool to store persistent tool related data during a different processing phase.
    /// </summary>
    public delegate void SetStoreEntriesDelegate(Object managerObject, IStoreEntry stepEntry, IStoreEntry globalSettings);
    /// <summary>
    /// Hands the shared data object to the tool together with the manager object that owns it.
    /// </summary>
    public delegate void SetSharedData(Object managerObject, ISharedData shared);
    /// <summary>
    /// Same shape as IToolConfig.InitMemory, plus the manager object as first argument.
    /// </summary>
    public delegate void InitMemoryDelegate(Object managerObject, IToolMemoryConfig toolMemoryConfig);
    /// <summary>
    /// Mirrors IToolConfig.NotifyEntrySaved with the manager object prepended.
    /// </summary>
    public delegate void NotifyEntrySavedDelegate(Object managerObject, IStoreEntry stepEntry);
    /// <summary>
    /// Follows the standard event handler pattern of sender and argument object.
    /// </summary>
    public delegate void SaveEventConfigHandler(object sender, SaveEventConfigArgs args);
    /// <summary>
    /// Takes no arguments, so any startup state has to be reached without a manager object.
    /// </summary>
    public delegate void StartupDelegate();

    /// <summary>
    /// Object type to expand memory elements.
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Element with record set style.
        /// </summary>
        Recordset,
        /// <summary>
        /// Element with format data style.
        /// </summary>
        FormatData,
        /// <summary>
        /// Custom elements with TIA Portal.
        /// </summary>
        Custom,
        /// <summary>
        /// Custom takes the implicit value 2, so PrintData = 3 keeps the first four members
        /// contiguous from 0 to 3.
        /// </summary>
        PrintData = 3,
        /// <summary>
        /// Expand all object types.
        /// </summary>
        AllObjectTypes = 1024,
        // Names other tools use for the same kinds.
        Source = Custom,
        // 051's editor lists the XmlData outputs of other steps as Parameter and its runtime
        // reads the same object as CustomData, so both name the custom kind.
        Parameter = Custom,
        Document = FormatData,
        DocumentOutput = FormatData,
        CustomData = Custom,
        ProgramVariable = Custom,
    }

    /// <summary>
    /// Sequential layout of nine single bytes, nine bytes in total; the field order is the byte
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LicenseKeyUserInformation
    {
        public byte userData1;
        public byte userData2;
        public byte userData3;
        public byte userData4;
        public byte userData5;
        public byte userData6;
        public byte userData7;
        public byte userData8;
        public byte userData9;
    }

    /// <summary>
    /// Pending is the first member and has the value 0, so a default StepStatus reads as Pending.
    /// </summary>
    public enum StepStatus
    {
        /// <summary>
        /// The step has not yet begun processing.
        /// </summary>
        Pending,
        /// <summary>
        /// The step is processing.
        /// </summary>
        Processing,
        /// <summary>
        /// The step has finished processing and was successful.
        /// </summary>
        Complete,
        /// <summary>
        /// The step has failed processing.
        /// </summary>
        Crashed,
        /// <summary>
        /// The step has been aborted by the user or an error occurred.
        /// </summary>
        Aborted,
        // Names other tools use for the same states.
        OK = Processing,
        Running = Processing,
        Completed = Complete,
        Successful = Complete,
        Final = Complete,
        Failed = Crashed,
        Error = Crashed,
    }

    // The message box style of logging messages that will display to the user
    public enum LogEventType
    {
        /// <summary>
        /// Messages with this type don't have any message box style and are displayed only in the log.
        /// </summary>
        Information = 0,
        /// <summary>
        /// Messages with this type have the message box style of warning (triangle with a ! in it).
        /// </summary>
        Warning = 1,
        /// <summary>
        /// Messages with this type have the message box style of an error (circle with a X in it).
        /// </summary>
        Error = 2,
        // Names other tools use for the same types.
        Info = Information,
        Trace = Information,
    }

    /// <summary>
    /// Internal only; the three ET_ values are uint, while ItemField is a signed int.
    /// </summary>
    internal struct SharedDataStorageMeta
    {
        public int ItemField;
        public uint ET_SHARED;
        public uint ET_SHAREDGROUP;
        public uint ET_SHAREDCOLLECTION;
        public uint ET_SHAREDITEM;
        public Guid ETGUID_SHARED;
    }

    /// <summary>
    /// Per-step configuration contract; every method works on one step and its store entries.
    /// </summary>
    public interface IToolConfig
    {
        void SetStoreEntries(IStoreEntry stepEntry, IStoreEntry globalSettings);

        /// <summary>
        /// The icon comes back through the ref argument rather than a return value, so a caller can
        /// pass in an existing value.
        /// </summary>
        void GetIcon(IconType iconType, ref Icon toolIcon);

        void GetOutputs(IExposedObjectsList objectsList, IExposedPropertiesList propertiesList);

        void InitMemory(IToolMemoryConfig toolMemoryConfig);

        /// <summary>
        /// The editor window handle is written back through newWindowHandle; newStep tells a
        /// freshly created step apart from an existing one.
        /// </summary>
        void ShowStepEditor(IWin32Window parentWindowHandle, bool newStep, IToolUtilities toolUtilities, IMappableObjects mappableObjects, IToolMemoryConfig toolMemoryConfig, ref IntPtr newWindowHandle);

        void GetSelectedSources(IObjectMap selectedSources);

        void NotifyEntrySaved(IStoreEntry stepEntry);
    }

    public interface IToolCategoryInfo
    {
        /// <summary>
        /// A <see langword="tool"/> can be assigned to different tool categories. 
        /// The returned list defines the categories the <see langword="tool"/> is visible in.
        /// </summary>
        /// <returns>A list of categories.</returns>
        IList<ToolCategory> GetCategories();
    }

    public interface IToolGlobal
    {
        void GetIcon(IconType iconType, ref Icon toolIcon);

        /// <summary>
        /// Both category name and position are returned through ref arguments.
        /// </summary>
        void GetToolCategoryInfo(ref string toolCategory, ref int categoryPosition);

        void GetToolCategoryIcon(IconType iconType, ref Icon toolIcon);

        int GetToolPosition();

        void ShowGlobalSettingsEditor(IStoreEntry globalSettings, IToolUtilities toolUtilities);
    }

    public interface IToolGlobalStepAccess
    {
        void SetStepEntryAccessor(IStepEntryAccessor stepEntryAccessor);
    }

    public interface IToolLicensingPreInit
    {
        void NotifyLicenseConnections(LicenseKeyUserInformation licenseKeyInfo);
    }

    public interface IToolLicensing
    {
        void NotifyLicenseKey(LicenseKeyUserInformation licenseKeyInfo);
    }

    public interface IToolMemoryConfig
    {

        /// <summary>
        /// Settable, so the tool reports memory support through this property rather than a method
        /// call.
        /// </summary>
        bool MemorySupport { get; set; }

        System.Windows.Forms.DialogResult ShowMemoryManager(System.Windows.Forms.Form parentWindow);

    }

    public interface IToolDebugger
    {
        void WaitForDebugger(bool breakAfterAttach);
    }


    public interface IToolMemoryRuntime
    {

        /// <summary>
        /// Overload taking an RNLPRow flag; the parameterless overload below exists alongside it.
        /// </summary>
        void ProcessingStart(bool RNLPRow);

        void ProcessingStart();

        void ProcessingSucceeded();

        /// <summary>
        /// Counterpart of ProcessingSucceeded; one of the two ends a ProcessingStart.
        /// </summary>
        void ProcessingFailed();
    }

    public interface IToolUtilities
    {
        IEntryData CreateNewDataObject();

        /// <summary>
        /// Passes the dialog result of the closed step editor back to the caller.
        /// </summary>
        void NotifyStepEditorClosed(DialogResult dialogResult);

        /// <summary>
        /// Has no arguments, so it only signals that the sources changed, not which ones.
        /// </summary>
        void NotifySourceChange();

        IList<ITaskEvent> EnumTaskEvents();
    }
}
