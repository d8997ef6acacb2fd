/*
 * Bundles a tree node collection with the view models shown in it, a replaceable list-change
 * handler and the ViewTreeNode items built for those models, which starts empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElvoRia
{
  internal class NodeContext
  {
    public readonly TreeNodeCollection Nodes;
    public readonly IReadOnlyList<NodeViewModel> Models;
    public ListChangedEventHandler Handler;
    public readonly List<ViewTreeNode> Items = new List<ViewTreeNode>();

    public NodeContext(TreeNodeCollection nodes, IReadOnlyList<NodeViewModel> models)
    {
      Nodes = nodes;
      Models = models;
    }
  }
}
