/*
 * Yields the repository entry ids that belong to an entry's chunk set.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Steps.InternalRepositoryFactory
{
  using System.Collections.Generic;

  internal interface IInternalRepositoryFactory
  {
    IEnumerable<IEntryId> GetRepositories(IEntryChunksSet data);
  }
}
