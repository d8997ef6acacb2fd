/*
 * Exposes a sequence of regular folders as a named IFolder collection, without converting any of
 * them.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class FolderRegularFolders :NamedEnumerable<IFolder> ,  IFolderRegularFolders
    {
        public FolderRegularFolders(IEnumerable<IRegularFolder> folders)
            :base(folders)
        {
        }
    }
}
