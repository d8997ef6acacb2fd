/*
 * Task contract joining ITask with a task flow repository and an entry origin provider. It exposes
 * the task's store identity, editable text and state, audit data, formulas, functions and
 * variables, and offers load, save, move, run, enable, disable, delete and export, much like
 * ILimitedTask.
 */
using System.Linq;
using System.Xml.Linq;
using System;
using FennoRen.Bpa.BpaApi.InternalInterfaces;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;
using FennoRen.Bpa.BpaApi.Scripting.Steps.Provider;
using FennoRen.Bpa.BpaApi.Scripting.Steps.VisualEditor.NonInternalEditorObject;
using FennoRen.Bpa.BpaApi.Scripting.Steps.VisualEditor;
using FennoRen.Bpa.BpaApi.Scripting.Validation;
using FennoRen.Bpa.BpaApi.Scripting;
using FennoRen.Bpa.BpaApi.Security;
using FennoRen.Bpa.BpaApi.Tasks;
using FennoRen.Platform.Interfaces.Tasks;
using FennoRen.Sdk.ShellWrapper;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IStandardTask : global::FennoRen.Bpa.BpaApi.ITask, global::FennoRen.Bpa.BpaApi.ITaskFlowRepository, IEntryOriginProvider
    {
        ITaskCopyright Copyright { get; }
        IEntryId EntryId { get; }
        /// <summary>
        /// The entry id of the containing entry, which ILimitedTask does not expose.
        /// </summary>
        IEntryId ParentId { get; }
        string Name { get; set; }
        string Description { get; set; }
        string TaskScript { get; set; }
        bool IsFreeTypeMode { get; set; }
        Guid LoggingGuid { get; }
        bool IsDisabled { get; set; }
        DateTime CreatedAt { get; }
        Version Version { get; set; }
        DateTime ModifiedAt { get; }
        string CreatedByCachedUserName { get; }
        ITaskOptions Options { get; }
        /// <summary>
        /// Unlike in ILimitedTask, the cached modifier name and owner name can be set here.
        /// </summary>
        string ModifiedByCachedUserName { get; set; }
        IUser ModifiedByUser { get; }
        string OwnerCachedUserName { get; set; }
        IUser OwnerUser { get; set; }
        int? LastRunHResult { get; }
        ITaskFormulas Formulas { get; }
        ITaskFunctions Functions { get; }
        ITaskVariables Variables { get; }
        ITaskLastRun LastRun { get; }
        ITaskRun NewTaskRun();
        ITaskDesign LoadTaskDesignFromStore();
        ITaskEditor GetTaskEditor();
        IKeyedData KeyedCustomData { get; }
        void VerifyCanMoveTo(IFolder folder);
        void VerifyUnlocked();
        void MoveTo(IFolder folder);
        void Load();
        void Save();
        void Delete();
        /// <summary>
        /// A Save overload that also takes the control flow, whether a start step is chosen
        /// automatically, and whether flow errors are thrown.
        /// </summary>
        void Save(bool isAutoChoosingStartStep, ITaskControlFlow controlFlow, bool throwFlowErrors);
        bool ValidateScript(string script, out string errors);
        void Enable();
        void Disable();
        ITaskSetExporter NewTaskSetExporter();
    }
}
