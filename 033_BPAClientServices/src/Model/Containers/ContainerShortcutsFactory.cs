/*
 * Delegate that builds a ContainerShortcuts from a display name and an untyped API shortcuts
 * object.
 */
namespace BPAClientServices.Model.Containers
{
    public delegate ContainerShortcuts ContainerShortcutsFactory(string displayName, object apiShortcuts);
}
