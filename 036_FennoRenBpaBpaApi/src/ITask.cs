/*
 * Declares the contract for one task: its editable text fields, ownership and timestamps, and
 * access to its design, editor, options, script members, last-run record, new runs and exports.
 * LoadTaskDesignFromStore returns a design to read, while GetTaskEditor returns the object through
 * which steps change.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;

    public interface ITask : IEntry, IEntryManager, INamedItem
    {
        void MoveTo(IFolder targetFolder);

        /// <summary>
        /// Takes the same folder argument as MoveTo, so a caller can run this check first and
        /// handle its outcome before moving.
        /// </summary>
        void VerifyCanMoveTo(IFolder targetFolder);

        string Name { get; set; }

        string Description { get; set; }

        ITaskCopyright Copyright { get; }

        bool IsFreeTypeMode { get; set; }

        bool IsDisabled { get; set; }

        string TaskScript { get; set; }

        DateTime CreatedAt { get; }

        DateTime ModifiedAt { get; }

        Version Version { get; set; }

        void VerifyUnlocked();

        ITaskDesign LoadTaskDesignFromStore();

        ITaskEditor GetTaskEditor();

        void Enable();

        void Disable();

        bool ValidateScript(string script, out string errors);

        string CreatedByCachedUserName { get; }

        string ModifiedByCachedUserName { get; }

        string OwnerCachedUserName { get; }

        ITaskOptions Options { get; }

        IUser ModifiedByUser { get; }

        IUser OwnerUser { get; set; }

        ITaskFormulas Formulas { get; }

        ITaskFunctions Functions { get; }

        ITaskVariables Variables { get; }

        Guid LoggingGuid { get; }

        ITaskLastRun LastRun { get; }

        int? LastRunHResult { get; }

        ITaskRun NewTaskRun();

        IKeyedData KeyedCustomData { get; }

        ITaskSetExporter NewTaskSetExporter();
    }
}
