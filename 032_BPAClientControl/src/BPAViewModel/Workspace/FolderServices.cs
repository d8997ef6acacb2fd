using System;
using System.Collections.Generic;
using System.Linq;
using BPAClientServices.Model.Workspace;
using Task = System.Threading.Tasks.Task;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>
    /// Moves folders and tasks to the folder the ask callback chooses (none: nothing moves).
    /// Items move one after another; a failure stops the rest.
    /// </summary>
    public class MoveToFolderService
    {
        private readonly Func<IReadOnlyList<FolderViewModel>, IReadOnlyList<TaskViewModel>, FolderViewModel> _askTarget;

        public MoveToFolderService(Func<IReadOnlyList<FolderViewModel>, IReadOnlyList<TaskViewModel>, FolderViewModel> askTarget)
        {
            _askTarget = askTarget;
        }

        public async Task Execute(IEnumerable<FolderViewModel> folders, IEnumerable<TaskViewModel> tasks)
        {
            var folderList = (folders ?? Enumerable.Empty<FolderViewModel>()).ToList();
            var taskList = (tasks ?? Enumerable.Empty<TaskViewModel>()).ToList();
            var target = _askTarget(folderList, taskList);
            if (target == null)
                return;
            ItemsPreventingMove(folderList, target, taskList);
            foreach (var folder in folderList)
                await folder.MoveToAsync(target);
            foreach (var task in taskList)
                await task.MoveToAsync(target);
        }

        /// <summary>Throws when one of the items cannot be moved into the target.</summary>
        public static void ItemsPreventingMove(IEnumerable<FolderViewModel> folders, FolderViewModel target, IEnumerable<TaskViewModel> tasks)
        {
            foreach (var folder in folders ?? Enumerable.Empty<FolderViewModel>())
                folder.VerifyCanMoveTo(target);
            foreach (var task in tasks ?? Enumerable.Empty<TaskViewModel>())
                task.VerifyCanMoveTo(target);
        }
    }

    /// <summary>Copies tasks into the folder the ask callback chooses (none: nothing is copied).</summary>
    public class CopyToFolderService
    {
        private readonly Func<IReadOnlyList<TaskViewModel>, FolderViewModel> _askTarget;

        public CopyToFolderService(Func<IReadOnlyList<TaskViewModel>, FolderViewModel> askTarget)
        {
            _askTarget = askTarget;
        }

        public async Task Execute(IEnumerable<TaskViewModel> tasks)
        {
            var taskList = tasks.ToList();
            var target = _askTarget(taskList);
            if (target == null)
                return;
            foreach (var task in taskList)
                await task.CopyAsync(target);
        }
    }

    /// <summary>Duplicates tasks: copies into the folder the callback gives (their own folder).</summary>
    public class DuplicateToFolderService : CopyToFolderService
    {
        public DuplicateToFolderService(Func<IReadOnlyList<TaskViewModel>, FolderViewModel> askTarget)
            : base(askTarget)
        {
        }
    }
}
