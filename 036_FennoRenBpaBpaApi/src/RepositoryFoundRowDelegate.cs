/*
 * Callback that receives the repository entry id of a found row.
 */
namespace FennoRen.Bpa.BpaApi
{
    public delegate void RepositoryFoundRowDelegate(IRepositoryEntryId repositoryEntryId);
}
