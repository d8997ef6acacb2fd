/*
 * Exposes a shortcut group's stored chunks, together with its name, its creation and update times
 * and its position index.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
  using System;

  internal interface IShortcutGroupChunksSet
  {
    IEntryChunksSet ChunksSet { get; }

    string Name { get; set; }

    DateTime CreatedAt { get; set; }

    DateTime UpdatedAt { get; set; }

    int Index { get; set; }
  }
}
