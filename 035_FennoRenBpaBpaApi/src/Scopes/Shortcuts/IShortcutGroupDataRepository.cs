/*
 * Declares storage access for shortcut group chunk sets. A user's groups can be listed either from
 * the user object or from the user's entry id, and each group comes paired with its entry id.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;

  internal interface IShortcutGroupDataRepository
  {
    IEnumerable<Tuple<IEntryId, IShortcutGroupChunksSet>> ListItems(IUser forUser);

    IEnumerable<Tuple<IEntryId, IShortcutGroupChunksSet>> ListItems(IEntryId userEntryId);

    /// <summary>
    /// Save has two overloads: this one is keyed by an edge id and returns an edge id, and the next
    /// one writes to an existing entry id and returns nothing.
    /// </summary>
    IStoreEdgeId Save(IStoreEdgeId edgeId, IShortcutGroupChunksSet data);

    void Save(IEntryId entryId, IShortcutGroupChunksSet data);

    void Delete(IEntryId entryId);

    IShortcutGroupChunksSet Load(IEntryId entryId);
  }
}
