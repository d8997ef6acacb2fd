/*
 * A marker interface for a solution folder's tasks that adds nothing to IFolderTasks.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ISolutionFolderTasks : global::FennoRen.Bpa.BpaApi.IFolderTasks
    {
    }
}
