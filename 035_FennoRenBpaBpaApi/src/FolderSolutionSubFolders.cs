/*
 * Wraps each given folder as a solution subfolder tied to the same solutionRoot, and exposes the
 * results as a named collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class FolderSolutionSubFolders : NamedEnumerable<IFolder>, IFolderSolutionSubFolders
    {
        public FolderSolutionSubFolders(ISolutionRootFolder solutionRoot, IEnumerable<IRegularFolder> folders, SolutionSubFolderFactory solutionSubFolderFactory)
            : base(folders.Select(f => solutionSubFolderFactory(solutionRoot, f)))
        {
        }
    }
}
