/*
 * Named collection of tasks that passes the given sequence unchanged to NamedEnumerable.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class FolderTasks : NamedEnumerable<ITask>, IFolderTasks
    {
        public FolderTasks(IEnumerable<ITask> tasks) : base(tasks)
        {
        }
    }
}
