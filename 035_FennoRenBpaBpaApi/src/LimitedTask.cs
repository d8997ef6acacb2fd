/*
 * Presents a task whose content the caller may not see. Only its name, read from the supplied
 * chunk set, and its entry id come back as real data. Most other reads and writes, and actions
 * such as running, saving, moving or deleting, raise SecurityException. Callers can therefore list
 * and identify the task but not inspect or change it. A few flags return fixed values instead of
 * throwing, so code that only queries them keeps working.
 */
using System;
using System.Security;

namespace FennoRen.Bpa.BpaApi
{
    internal class LimitedTask : ILimitedTask
    {
        private readonly ITaskChunksSet _taskChunksSet;
        private readonly IEntryId _taskId;

        /// <summary>
        /// The chunk set is held directly rather than through a delegate, so Name always reflects
        /// this one instance.
        /// </summary>
        public LimitedTask(IEntryId taskId, ITaskChunksSet taskChunksSet)
        {
            _taskChunksSet = taskChunksSet;
            _taskId = taskId;
        }

        /// <summary>
        /// The name is the only content read from the chunk set; renaming is refused like every
        /// other write.
        /// </summary>
        public string Name
        {
            get => _taskChunksSet.Name;
            set => throw new SecurityException();
        }

        public string Description
        {
            get => throw new SecurityException();
            set => throw new SecurityException();
        }

        /// <summary>
        /// Fixed false; the chunk set is not consulted.
        /// </summary>
        public bool IsFreeTypeMode
        {
            get => false;
            set => throw new SecurityException();
        }

        /// <summary>
        /// Always reported as disabled, whatever the stored task state is.
        /// </summary>
        public bool IsDisabled
        {
            get => true;
            set => throw new SecurityException();
        }

        public string TaskScript
        {
            get => throw new SecurityException();
            set => throw new SecurityException();
        }

        public Version Version
        {
            get => throw new SecurityException();
            set => throw new SecurityException();
        }

        public DateTime CreatedAt => throw new SecurityException();

        public DateTime ModifiedAt => throw new SecurityException();

        public string CreatedByCachedUserName => throw new SecurityException();

        public string ModifiedByCachedUserName => throw new SecurityException();

        public IUser ModifiedByUser => throw new SecurityException();

        public ITaskFormulas Formulas => throw new SecurityException();

        public ITaskFunctions Functions => throw new SecurityException();

        public ITaskVariables Variables => throw new SecurityException();

        /// <summary>
        /// The entry id given at construction is returned unchanged, so the task can still be
        /// located and compared.
        /// </summary>
        public IEntryId EntryId => _taskId;

        public ITaskLastRun LastRun => throw new SecurityException();

        /// <summary>
        /// The INamedItem view returns the same name as the public property.
        /// </summary>
        string INamedItem.Name => Name;

        public ITaskCopyright Copyright => throw new SecurityException();

        public ITaskOptions Options => throw new SecurityException();

        public IEntryOrigin Origin => throw new NotImplementedException();

        public string OwnerCachedUserName => throw new NotImplementedException();

        public IUser OwnerUser
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int? LastRunHResult => throw new NotImplementedException();

        public Guid LoggingGuid => throw new SecurityException();

        public IKeyedData KeyedCustomData => throw new SecurityException();

        /// <summary>
        /// The actions from here on throw SecurityException before doing anything, so no state is
        /// touched; ValidateScript is the exception.
        /// </summary>
        public void MoveTo(IFolder target)
        {
            throw new SecurityException();
        }

        public void Enable()
        {
            throw new SecurityException();
        }

        public void Disable()
        {
            throw new SecurityException();
        }

        public ITaskRun NewTaskRun()
        {
            throw new SecurityException();
        }

        public void Delete()
        {
            throw new SecurityException();
        }

        public ITaskDesign LoadTaskDesignFromStore()
        {
            throw new SecurityException();
        }

        public ITaskEditor GetTaskEditor()
        {
            throw new SecurityException();
        }

        public void Load()
        {
            throw new SecurityException();
        }

        public void Save()
        {
            throw new SecurityException();
        }

        /// <summary>
        /// Reports success with an empty error string for any script, without examining it and
        /// without throwing.
        /// </summary>
        public bool ValidateScript(string script, out string errors)
        {
            errors = string.Empty;
            return true;
        }

        public void VerifyCanMoveTo(IFolder targetFolder)
        {
            throw new SecurityException();
        }

        public void VerifyUnlocked()
        {
            throw new SecurityException();
        }

        public ITaskSetExporter NewTaskSetExporter()
        {
            throw new SecurityException();
        }
    }
}
