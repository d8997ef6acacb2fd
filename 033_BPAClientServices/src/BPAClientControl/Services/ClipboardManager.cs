/*
 * Holds the tasks chosen for copy or cut, together with the operation requested. Each copy or cut
 * replaces the previous contents. Operation stays None when the given sequence is empty, so
 * callers can check Operation to learn whether anything is pending.
 */
using System;
using System.Collections.Generic;
using BPAClientServices.Model.Workspace;

namespace BPAClientControl.Services
{
    public class ClipboardManager
    {
        private readonly List<TaskViewModel> tasks = new List<TaskViewModel>();

        public IReadOnlyList<TaskViewModel> Tasks => tasks;

        public ClipboardOperation Operation { get; private set; }

        public void Clear()
        {
            tasks.Clear();
            Operation = ClipboardOperation.None;
        }

        public void Copy(IEnumerable<TaskViewModel> tasksToCopy)
        {
            SetItems(tasksToCopy, ClipboardOperation.Copy);
        }

        public void Cut(IEnumerable<TaskViewModel> tasksToCut)
        {
            SetItems(tasksToCut, ClipboardOperation.Cut);
        }

        public void Cut(TaskViewModel task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            Cut(new[] { task });
        }

        public void Copy(TaskViewModel task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            Copy(new[] { task });
        }

        void SetItems(IEnumerable<TaskViewModel> items, ClipboardOperation operation)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Clear resets Operation to None first, so empty input leaves None rather than the
            // previous operation.
            Clear();
            // The items are enumerated once into the internal list. Tasks exposes that same list
            // read-only, so it reflects later changes.
            tasks.AddRange(items);
            if (tasks.Count > 0)
            {
                Operation = operation;
            }
        }
    }
}
