using System.Collections.Generic;
using System.Linq;


namespace Tool
{
    /// <summary>
    /// Extension methods
    /// This class extends Lists
    /// </summary>
    internal static class ListExtensions
    {   
        /// <summary>
        /// Sorts the list in an ordinal ascending order based on Folder and Task Name.
        /// </summary>
        /// <returns>Sorted List</returns>
        public static List<TaskItemWrapper> SortOrdinal(this List<TaskItemWrapper> tasks)
        {
            // Ordinal comparison makes the order independent of the current culture, so the object
            // list comes out the same on every machine.
            return tasks.OrderBy(f => f.Folder, System.StringComparer.Ordinal)
                        .ThenBy(t => t.TaskName, System.StringComparer.Ordinal)
                        .Select(t => t)
                        .ToList();
        }


        /// <summary>
        /// Filters out any variables that tc has injected and leaves 
        /// only those that are from the task.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static List<string> OnlyVariables(this List<string> items)
        {
            // Any item exactly equal to one of these names is removed; matching is case-sensitive,
            // so "folder" is kept.
            var exclued = new[] { 
                "SupplementaryReference",
                "TaskRunStatus",
                "Folder",
                "TaskID"
            };

            return items.Where(i => !exclued.Select(e => e)
                .Contains(i)).ToList();
        }
    }
}
