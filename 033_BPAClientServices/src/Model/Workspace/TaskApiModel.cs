/*
 * Wraps one ITask so workspace code can read its display properties and act on it, with most
 * members forwarding straight to the wrapped task. Rename, Copy and Reload add their own steps
 * around those calls. Equality and hashing use the task's entry identifier parts, so wrappers
 * around different ITask objects for the same entry compare equal. The recycle callback given at
 * construction is handed on to every wrapper that Copy and Reload create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Workspace
{
    public class TaskApiModel
    {
        /// <summary>
        /// May be null, in which case Recycle does nothing.
        /// </summary>
        private readonly Action<IEnumerable<ITask>> recycle;
        public TaskApiModel(ITask task, Action<IEnumerable<ITask>> recycle)
        {
            this.recycle = recycle;
            Model = task;
            Id = new EntryID(task.EntryId);
        }
        public ITask Model { get; }
        public EntryID Id { get; }

        public string Name
        {
            get { return Model.Name; }
            set { Model.Name = value; }
        }

        public int? LastRunHResult => Model.LastRunHResult;

        public DateTime? LastRun => Model.LastRun.LastRunLocal;
        public string OwnerCachedUserName => Model.OwnerCachedUserName;
        public string LastRunLocalizedTimeZoneName => Model.LastRun.LocalizedTimeZoneName;
        public bool IsDisabled => Model.IsDisabled;
        public override bool Equals(object obj)
        {
            TaskApiModel other = obj as TaskApiModel;
            if (other == null)
            {
                return false;
            }
            return other.Model.EntryId.Id == Model.EntryId.Id &&
                   other.Model.EntryId.Scope == Model.EntryId.Scope &&
                   other.Model.EntryId.Type == Model.EntryId.Type;
        }

        /// <summary>
        /// Returns a hash built from the fields Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return Tuple.Create(Model.EntryId.Id, Model.EntryId.Scope, Model.EntryId.Type).GetHashCode();
        }

        public void MoveTo(FolderApiModel target)
        {
            target.MoveTask(Model);
        }
        public void Delete()
        {
            Model.Delete();
        }

        /// <summary>
        /// Yields a one-item sequence holding only this task, since the recycle callback accepts a
        /// sequence of tasks.
        /// </summary>
        private IEnumerable<ITask> GetModelEnumerable()
        {
            yield return Model;
        }

        public void Recycle()
        {
            recycle?.Invoke(GetModelEnumerable());
        }

        internal TaskApiModel Copy(IFolder folder)
        {
            // The copy keeps the source task's name.
            ITask newModel = folder.CopyTask(Model.Name, Model);
            return new TaskApiModel(newModel, recycle);
        }

        public void Queue()
        {
            Model.NewTaskRun().ScheduleNow();
        }

        public void Enable()
        {
            Model.Enable();
        }
        public void Disable()
        {
            Model.Disable();
        }

        public bool GetUsesInternalMemory()
        {
            // True when at least one step of the task design has any repository.
            return Model.LoadTaskDesignFromStore().Steps.Any(e => e.Repositories.Any());
        }
        public void VerifyCanMoveTo(IFolder folder)
        {
            Model.VerifyCanMoveTo(folder);
        }

        /// <summary>
        /// Returns early when the name is unchanged. If setting or saving fails, the old name is
        /// restored before rethrowing, so the in-memory name does not drift from the saved one.
        /// </summary>
        public void Rename(string name)
        {
            string old = Model.Name;
            if(old == name)
            {
                return;
            }
            try
            {
                Model.Name = name;
                Model.Save();
            }
            catch
            {
                Model.Name = old;
                throw;
            }
        }

        public TaskApiModel Reload()
        {
            // Reloads the same ITask in place; the returned wrapper wraps that same object, not a
            // new one.
            Model.Load();
            return new TaskApiModel(Model, recycle);
        }

        public void VerifyUnlocked()
        {
            Model.VerifyUnlocked();
        }
    }
}
