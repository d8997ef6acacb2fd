/*
 * Declares storage access for shortcut chunk sets. It lists a shortcut group's entries, each
 * paired with its entry id. It also saves under an edge id, which returns an edge id, and deletes
 * and loads by entry id.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;

  internal interface IShortcutDataRepository
  {
    IEnumerable<Tuple<IEntryId, IShortcutChunksSet>> ListItems(IShortcutGroup forShortcutGroup);

    IStoreEdgeId Save(IStoreEdgeId edgeId, IShortcutChunksSet data);

    void Delete(IEntryId entryId);

    IShortcutChunksSet Load(IEntryId entryId);
  }
}
