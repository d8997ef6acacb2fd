/*
 * Stores the chunk sets of one global subroutine kind. ListItems takes no filter and pairs each
 * item with its edge id. Save is keyed by an edge id and returns an edge id, while delete and load
 * use an entry id.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;

  internal interface IGlobalSubroutineDataRepository<TChunksSet> where TChunksSet : IGlobalSubroutineChunksSet
  {
    IEnumerable<Tuple<IStoreEdgeId, TChunksSet>> ListItems();

    IStoreEdgeId Save(IStoreEdgeId edgeId, TChunksSet data);

    void Delete(IEntryId entryId);

    TChunksSet Load(IEntryId entryId);
  }
}
