/*
 * Finds a folder by depth-first search from the session root, matching entry ids, and joins the
 * folder names passed on the way down.
 */
using System.Linq;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.ViewModelBase.Services
{
    /// <summary>
    /// Builds the backslash-separated path of a folder by searching the folder tree from the root.
    /// </summary>
    public class FolderUtils : IFolderUtils
    {
        private readonly IBpaSession _session;

        public FolderUtils(IBpaSession session)
        {
            _session = session;
        }

        public string GetFullPath(IRegularFolder toFind)
        {
            var root = _session.RootFolder;
            if (toFind == null || root == null)
                return string.Empty;
            // Example: a target reached through root, then Sales, then Reports gives
            // \Sales\Reports. The root itself gives a lone backslash, and no match gives just the
            // folder's name.
            return Find(root, toFind.EntryId, string.Empty) ?? toFind.Name;
        }

        private static string Find(IFolder folder, IEntryId id, string path)
        {
            if (SameEntry(folder.EntryId, id))
                return path == string.Empty ? "\\" : path;
            foreach (var sub in folder.Folders.ToList())
            {
                var found = Find(sub, id, path + "\\" + sub.Name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static bool SameEntry(IEntryId a, IEntryId b)
        {
            // Two ids match only when id, scope and type all agree; a null on either side never
            // matches.
            return a != null && b != null && a.Id == b.Id && a.Scope == b.Scope && a.Type == b.Type;
        }
    }
}
