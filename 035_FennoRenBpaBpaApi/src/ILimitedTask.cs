/*
 * Task contract joining a named item with ITask: editable name, description, script, version and
 * enabled state; read-only creation and modification times and users; the task's formulas,
 * functions, variables, options and last run; and operations to load, save, move, enable, disable,
 * start a run, delete, open an editor and create an exporter.
 */
using System.Security;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ILimitedTask : INamedItem, global::FennoRen.Bpa.BpaApi.ITask
    {
        string Name { get; set; }
        string Description { get; set; }
        bool IsFreeTypeMode { get; set; }
        bool IsDisabled { get; set; }
        string TaskScript { get; set; }
        Version Version { get; set; }
        DateTime CreatedAt { get; }
        DateTime ModifiedAt { get; }
        string CreatedByCachedUserName { get; }
        string ModifiedByCachedUserName { get; }
        IUser ModifiedByUser { get; }
        ITaskFormulas Formulas { get; }
        ITaskFunctions Functions { get; }
        ITaskVariables Variables { get; }
        IEntryId EntryId { get; }
        ITaskLastRun LastRun { get; }
        ITaskCopyright Copyright { get; }
        ITaskOptions Options { get; }
        IEntryOrigin Origin { get; }
        string OwnerCachedUserName { get; }
        IUser OwnerUser { get; set; }
        int? LastRunHResult { get; }
        Guid LoggingGuid { get; }
        IKeyedData KeyedCustomData { get; }
        void MoveTo(IFolder target);
        void Enable();
        void Disable();
        ITaskRun NewTaskRun();
        void Delete();
        ITaskDesign LoadTaskDesignFromStore();
        ITaskEditor GetTaskEditor();
        void Load();
        void Save();
        /// <summary>
        /// Returns whether the script is valid; errors receives the messages as a single string.
        /// </summary>
        bool ValidateScript(string script, out string errors);
        void VerifyCanMoveTo(IFolder targetFolder);
        void VerifyUnlocked();
        ITaskSetExporter NewTaskSetExporter();
    }
}
