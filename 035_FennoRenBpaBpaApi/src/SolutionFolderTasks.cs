using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Tasks of a solution folder, each wrapped by the solution task factory.
    /// </summary>
    internal class SolutionFolderTasks : NamedEnumerable<ITask>, ISolutionFolderTasks
    {
        /// <summary>
        /// Get a collection of tasks contained in the Solution folder
        /// </summary>
        /// <param name="solutionRoot">Object, representing Solution root folder</param>
        /// <param name="tasks">Tasks belong to the Solution folder</param>
        /// <param name="solutionTaskFactory">An ISolutionTask instances factory</param>
        public SolutionFolderTasks(ISolutionRootFolder solutionRoot, IEnumerable<IStandardTask> tasks, SolutionTaskFactory solutionTaskFactory)
            : base(tasks.Select(t => solutionTaskFactory(t, solutionRoot)))
        {
        }
    }
}
