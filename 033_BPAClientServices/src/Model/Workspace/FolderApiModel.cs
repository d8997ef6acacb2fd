/*
 * Wraps a folder of the underlying API so callers can browse, rename, move, copy into, delete or
 * recycle it. Child folders and tasks are wrapped on demand, and each wrapper is handed the same
 * recycle delegate. Recycle walks the whole subtree, passes every folder's tasks to that delegate,
 * then deletes the folder. Two wrappers are equal when their entry ids match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Workspace
{
    public class FolderApiModel
    {
        /// <summary>
        /// Handed unchanged to every child folder and task wrapper this object creates.
        /// </summary>
        private readonly Action<IEnumerable<ITask>> recycle;

        public FolderApiModel(IFolder folder, Action<IEnumerable<ITask>> recycle)
        {
            this.recycle = recycle;
            Model = folder;
            Id = new EntryID(folder.EntryId);
        }

        public EntryID Id { get; }

        public string Name
        {
            get { return Model.Name; }
            set { Model.Name = value; }
        }

        public IEnumerable<FolderApiModel> Folders
        {
            // Evaluated lazily, and each enumeration builds fresh wrappers, so callers must
            // compare them with Equals rather than by reference.
            get { foreach (var childFolder in Model.Folders) yield return new FolderApiModel(childFolder, recycle); }
        }

        public IEnumerable<TaskApiModel> Tasks
        {
            get { foreach (var prod in Model.Tasks) yield return new TaskApiModel(prod, recycle); }
        }

        public IFolder Model { get; }

        public void MoveTo(FolderApiModel target)
        {
            Model.MoveFolderTo(target.Model);
        }

        public void Delete()
        {
            Model.Delete();
        }

        public void Recycle()
        {
            var folders = new List<IFolder> { Model };
            // The list is used as a breadth-first queue that ends once FirstOrDefault yields null.
            // For root R with children A and B, it goes [R], then [A, B], then [B plus A's
            // children].
            while (folders.FirstOrDefault() is var folder && folder != null)
            {
                recycle(folder.Tasks);
                folders.Remove(folder);
                folders.AddRange(folder.Folders);
            }

            // Only the top folder is deleted here, after every task below it has gone to the
            // recycle delegate.
            Model.Delete();
        }

        public FolderApiModel CreateSubfolder()
        {
            return new FolderApiModel(Model.NewEmptyFolder(), recycle);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FolderApiModel notExecutableUnit)) return false;
            // Reads the entry id live from Model and compares Id, Scope and Type.
            var props = notExecutableUnit.Model.EntryId.Id == Model.EntryId.Id && 
                notExecutableUnit.Model.EntryId.Scope == Model.EntryId.Scope && 
                notExecutableUnit.Model.EntryId.Type == Model.EntryId.Type;
            return props;
        }

        public override int GetHashCode()
        {
            // Hashes the same three components that Equals compares, so equal wrappers get equal
            // hashes.
            return new { Model.EntryId.Id, Model.EntryId.Scope, Model.EntryId.Type }.GetHashCode();
        }

        internal void MoveTask(ITask task)
        {
            Model.MoveTask(task);
        }

        public TaskApiModel NewTask()
        {
            var createdTask = Model.NewEmptyTask();
            return new TaskApiModel(createdTask, recycle);
        }

        public TaskApiModel Copy(TaskApiModel task)
        {
            return task.Copy(Model);
        }

        public void VerifyCanMoveTo(FolderApiModel target)
        {
            Model.VerifyCanMoveTo(target.Model);
        }

        public void VerifyCanAcceptTask(TaskApiModel task)
        {
            task.VerifyCanMoveTo(Model);
        }

        public void Rename(string name)
        {
            var previousName = Model.Name;
            // An unchanged name returns early and skips Save.
            if (previousName == name) return;
            try
            {
                Model.Name = name;
                Model.Save();
            }
            catch
            {
                // Restores the old name so the model does not keep an unsaved name, then rethrows
                // the original exception.
                Model.Name = previousName;
                throw;
            }
        }

        public List<TaskApiModel> CopyTasks(IEnumerable<TaskApiModel> tasks)
        {
            // Copies all tasks in one call to the folder, then wraps each copy with the shared
            // recycle delegate.
            return Model.CopyTasks(tasks.Select(e => e.Model)).Select(e => new TaskApiModel(e, recycle)).ToList();
        }

        public void VerifyUnlocked()
        {
            // Any exception from a task's check ends the loop and propagates to the caller.
            foreach (var task in Model.Tasks)
            {
                task.VerifyUnlocked();
            }
        }
    }
}
