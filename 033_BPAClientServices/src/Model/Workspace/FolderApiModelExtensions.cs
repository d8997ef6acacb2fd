/*
 * Enables or disables the tasks of a folder, either in that folder alone or across its whole
 * subfolder tree.
 */
using System.Threading.Tasks;

namespace BPAClientServices.Model.Workspace
{
    public static class FolderApiModelExtensions
    {
        public static async Task EnableAllAsync(this FolderApiModel folder)
        {
            // Tasks are processed one at a time: each call runs on the thread pool and is awaited
            // before the next one starts.
            foreach (TaskApiModel task in folder.Tasks)
            {
                await Task.Run(() => task.Enable());
            }
        }

        public static async Task EnableTreeAsync(this FolderApiModel folder)
        {
            // Depth-first: the folder's own tasks finish before any subfolder is processed.
            await folder.EnableAllAsync();

            foreach (FolderApiModel f in folder.Folders)
            {
                await f.EnableTreeAsync();
            }
        }

        public static async Task DisableAllAsync(this FolderApiModel folder)
        {
            foreach (TaskApiModel task in folder.Tasks)
            {
                await Task.Run(() => task.Disable());
            }
        }

        public static async Task DisableTreeAsync(this FolderApiModel folder)
        {
            await folder.DisableAllAsync();

            foreach (FolderApiModel f in folder.Folders)
            {
                await f.DisableTreeAsync();
            }
        }
    }
}
