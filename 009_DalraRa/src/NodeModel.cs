/*
 * Builds an immutable node tree from node data, and the constructor recurses so that each child
 * points back to its parent.
 */
using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace DalraRa
{
  public class NodeModel
  {
    public readonly NodeData Data;
    public readonly NodeModel Parent;
    public readonly bool HasDataSource;
    public readonly IReadOnlyList<NodeModel> Children;
    public readonly IReadOnlyList<string> Index;
    public readonly IReadOnlyList<string> UsedColumns;

    public NodeModel(NodeModel parent, NodeData data)
    {
      this.Data = data;
      this.Parent = parent;
      this.Children = data.Children.Select(e => new NodeModel(this, e)).ToArray();
      this.HasDataSource = !string.IsNullOrEmpty(this.Data.DataSourceId);
      // Index holds each distinct child-side relationship column. UsedColumns merges the group
      // columns, the projected source columns and Index without duplicates.
      this.Index = this.Data.Relationships.Select(e => e.ChildColumn).Distinct().ToArray();
      this.UsedColumns = this.Data.GroupColumns
        .Union(this.Data.Columns.Select(e2 => e2.Column))
        .Union(this.Index)
        .ToArray();
    }
  }
}
