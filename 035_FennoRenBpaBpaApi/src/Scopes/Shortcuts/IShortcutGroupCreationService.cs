/*
 * Creates a shortcut group for a user by name, either persisted on the store or kept only in
 * memory.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
  using System.ComponentModel.Composition;

  internal interface IShortcutGroupCreationService
  {
    IShortcutGroup CreateNewOnStore(IEntryId userId, string name);

    IShortcutGroup CreateNewInMemory(IEntryId userId, string name);
  }
}
