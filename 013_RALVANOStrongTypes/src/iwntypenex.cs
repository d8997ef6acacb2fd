using System;
using System.Runtime.InteropServices;

namespace RALVANO.StrongTypes
{
    /// <summary>
    /// Represents a task ending event.
    /// </summary>
    public interface ITaskEvent
    {
        /// <summary>
        /// The name of the task event.
        /// </summary>
        /// <returns>The null terminated task event name string.</returns>
        string Name { get; }

        /// <summary>
        /// Determines whether a common schema is available for this task.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if a schema is available, <see langword="false"/> otherwise.</returns>
        bool SchemaAvailable { get; }

        /// <summary>
        /// Retrieves the content of the given task event schema field.
        /// </summary>
        /// <param name="fieldID">Id of the schema field to be read.</param>
        /// <returns> The value of the schema field, if available. Otherwise null.</returns>
        Object GetSchemaField(string fieldID);
    }

    /// <summary>
    /// Severity of a prerequisite warning.
    /// </summary>
    public enum PrerequisiteWarningType
    {
        /// <summary>
        /// Warning issued to user.
        /// </summary>
        Warning = 0,
        /// <summary>
        /// Blocking configuration error.
        /// </summary>
        Error = 1
    }

    /// <summary>
    /// Prototype of a function hooked up by TIA Portal call back to tools to stop impersonation and 
    /// revert to the SYSTEM context.
    /// </summary>
    public interface ITaskImpersonationController
    {
        /// <summary>
        /// Impersonation starts and is performed without sending any notification to the tool via 
        /// the ITaskImpersonationListener interface.
        /// </summary>
        /// <remarks>
        /// Notification about beginning and ending impersonation are controlled by a tool instance. A tool 
        /// is guaranteed to receive exactly one further notification when impersonation changes from enabled to 
        /// disabled or vice versa. The call will be ignored if it wasn’t expected.
        /// </remarks>
        void Impersonate();

        /// <summary>
        /// Impersonation ends and is performed without sending any notification to the tool via the
        /// ITaskImpersonationListener interface.
        /// </summary>
        void Revert();

        /// <summary>
        /// Impersonation starts and TIA Portal sends the tool a notification 
        /// once the impersonation context has been established.
        /// </summary>
        /// <remarks>
        /// Notifications are synchronous and guaranteed to be sent from the main worker thread. Notifications can 
        /// be passed to any tool instance involved in the engineering activity. It is up to the TIA Portal core to 
        /// set up an appropriate impersonation context before distributing the notifications.
        /// </remarks>
        void ImpersonateManaged();

        /// <summary>
        /// Impersonation ends sends the tool a notification 
        /// once the previous impersonation context has been released.
        /// </summary>
        void RevertManaged();

        /// <summary>
        /// Retrieves the user token after the impersonation was initialized.
        /// </summary>
        IntPtr GetImpersonationUserToken();
    }

    /// <summary>
    /// Prototype of a function hooked up by TIA Portal call back to tools to stop impersonation and revert to the SYSTEM context.
    /// </summary>
    /// <remarks>
    /// This needs to be done to prevent running TIA Portal under the current impersonation context. If 
    /// multi tasks are running in parallel in the TIA Portal and are accessing external resources at the same 
    /// time, there is a risk for a user to get data for another user if a tool is not reverting. At the same time 
    /// taking external resources should be controlled by the current user. Also, preserving the ImpersonationToken 
    /// could be necessary. The respective controller functions are declared by ITaskImpersonationController. The tool 
    /// instance is expecting the ITaskImpersonationController interface exactly once. The calling context may vary if 
    /// one task is started from within another but it is expected that it will not change during the lifetime of a particular tool instance.
    /// </remarks>
    public interface ITaskImpersonationSupport
    {
        /// <summary>
        /// Set the current controller.
        /// </summary>
        /// <param name="controller">The current ITaskImpersonationController.</param>
        void SetTaskImpersonationController(ITaskImpersonationController controller);
    }
}

namespace RALVANO.StrongTypes.Internal
{
    /// <summary>
    /// Absolute StoreEntryId of an xml unreferenced data area which contains the tool/task specific information.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct IwEntryId
    {
        /// <summary>
        /// Pack = 4 keeps the Guid on a 4-byte boundary: 4 bytes type, 16 bytes Guid and 4 bytes
        /// sequence id, 24 bytes in total.
        /// </summary>
        public uint etEntryType;
        public Guid guidEntryType;
        public uint dwSeqID;
    }

    /// <summary>
    /// Interface to identify the absolute storage location of a step instance.
    /// </summary>
    public interface IStoreEntryId
    {
        /// <summary>
        /// Read-only; the entry id is returned by value as a struct copy.
        /// </summary>
        IwEntryId Id { get; }
    }

    /// <summary>
    /// For DCP step defines the state of the paired shared data area of a global step instance.
    /// </summary>
    /// <remarks>
    /// In case of missing global configuration data, TIA Portal will display a corresponding warning sign in the configuration page.
    /// </remarks>
    public enum ToolGlobalConfigState
    {
        /// <summary>
        /// The specified global configuration exists (normal case).
        /// </summary>
        Default = 0,
        /// <summary>
        /// The specified global configuration is invalid or does not exist.
        /// </summary>
        Missing = 1,
        /// <summary>
        /// The tool has no global configuration, so there is nothing to be missing.
        /// </summary>
        RequiresNoConfiguration = 2,
        /// <summary>
        /// The global configuration exists; the name some tools use for Default.
        /// </summary>
        Registered = Default
    }
    /// <summary>
    /// Reports whether the paired global configuration is Default or Missing.
    /// </summary>
    public interface IToolGlobalConfigState
    {
        ToolGlobalConfigState Value { get; }
    }
}
