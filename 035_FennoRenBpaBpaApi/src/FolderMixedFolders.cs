/*
 * Presents a set of child folders as one named collection of IFolder. Folders flagged as solution
 * roots are wrapped by the solution-root factory; all others are passed through unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class FolderMixedFolders : NamedEnumerable<IFolder>, IFolderMixedFolders
    {
        public FolderMixedFolders(
            IEnumerable<IRegularFolder> folders,
            RegularFolderFactory regularFolderFactory,
            SolutionRootFolderFactory solutionRootFolderFactory)
            : base(folders.Select(f =>
                                  {
                                      if (f.IsSolutionRoot)
                                      {
                                          return (IFolder) solutionRootFolderFactory(f);
                                      }

                                      return f;
                                  }))
        {
        }
    }
}
