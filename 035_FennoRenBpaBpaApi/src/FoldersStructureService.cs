/*
 * Answers ancestry questions by walking parent links in the config store. The walk goes upward
 * from a child until a parent matches the candidate or until no parent is left.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class FoldersStructureService : IFoldersStructureService
    {
        private readonly IConfigStore _configStore;
        private readonly IEntryIdComparer _entryIdComparer;

        public FoldersStructureService(IConfigStore configStore, IEntryIdComparer entryIdComparer)
        {
            _configStore = configStore;
            _entryIdComparer = entryIdComparer;
        }

        /// <summary>
        /// Starts at the child's parent, so a folder is never reported as its own ancestor. For a
        /// chain C→B→A→root, IsAncestor(A, C) checks B, then A, and returns true. IsAncestor(D, C)
        /// runs out of parents and returns false.
        /// </summary>
        public bool IsAncestor(IEntryId potentialAncestor, IEntryId potentialChild)
        {
            for (var cid = potentialChild; cid != null;)
            {
                var pid = _configStore.GetParent(cid);
                // Entry ids are compared through the comparer, not by reference, so separate
                // instances of the same id still match.
                if (pid != null && _entryIdComparer.Equals(pid, potentialAncestor))
                {
                    return true;
                }

                cid = pid;
            }

            return false;

        }
    }
}
