/*
 * Wraps a copy-to-folder target and exposes its name, its child folders and its selection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace BPAClientServices.Model
{
    public class CopyToFolderItemWrapper
    {
        private readonly ICopyToFolderItem folder;

        public CopyToFolderItemWrapper(ICopyToFolderItem folder)
        {
            this.folder = folder;
        }

        public string Name => folder.Name;

        /// <summary>
        /// Builds fresh wrappers on each enumeration, so the same wrapper object is not returned
        /// between reads.
        /// </summary>
        public IEnumerable<CopyToFolderItemWrapper> Folders => folder.Folders.Select(e => new CopyToFolderItemWrapper(e));

        public Task Select()
        {
            return folder.Select();
        }
    }
}
