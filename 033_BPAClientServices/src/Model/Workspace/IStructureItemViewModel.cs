/*
 * Read-only view of a workspace structure item: its sort order, name, tree and list enablement,
 * and WPF visibility.
 */
using System.Windows;

namespace BPAClientServices.Model.Workspace
{
    public interface IStructureItemViewModel
    {
        int Order { get; }
        string Name { get; }
        bool TreeEnabled { get; }
        bool ListEnabled { get; }
        bool IsTreeItem { get; }
        Visibility Visibility { get; }
    }
}
