/*
 * Edits an output structure as a tree of Node, Element and Attribute items behind a toolbar. Each
 * add button builds an item named from its counter and hands it to AddItem, which places it under
 * the selection only where CanHold allows. UpdateButtons keeps the buttons matched to what the
 * selection may hold. Delete passes through BeforeDeleteNode, whose handler can cancel it, and
 * import and export are left entirely to their event handlers. Nodes and SelectedNode always read
 * the current inner TreeView, which RebuildTree replaces.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;
using Tool.Shared;
using Tool.Shared.Localization;
using Tool.Shared.Nodes_and_Elements;
using Attribute = Tool.Shared.Nodes_and_Elements.Attribute;

namespace Tool.StepConfiguration
{
    /// <summary>
    /// The output structure editor: a tree of nodes (complex elements), elements and attributes
    /// with buttons to add, delete, import and export. A node may hold nodes, elements and
    /// attributes, an element only attributes; the tree has one root node. New items are named
    /// from the counters (Node1, Element1, Attribute1...).
    /// </summary>
    public class SchemaTreeView : UserControl
    {
        public delegate void BeforeSelectNodeEvent(object sender, TreeViewCancelEventArgs e);
        public delegate void AfterSelectNodeEvent(object sender, TreeViewEventArgs e);
        public delegate void AfterAddNodeEvent(object sender, TreeViewEventArgs e);
        public delegate void BeforeDeleteNodeEvent(object sender, DeleteNodeEventArgs args);
        public delegate void AfterDeleteNodeEvent(object sender, TreeViewEventArgs e);
        public delegate void ExportSchemaEvent(object sender, TreeViewEventArgs e);
        public delegate void ImportSchemaEvent(object sender, TreeViewEventArgs e);

        public event BeforeSelectNodeEvent BeforeSelectNode;
        public event AfterSelectNodeEvent AfterSelectNode;
        public event AfterAddNodeEvent AfterAddNode;
        /// <summary>
        /// A handler may set Cancel on the args to keep the item; in that case AfterDeleteNode does
        /// not fire.
        /// </summary>
        public event BeforeDeleteNodeEvent BeforeDeleteNode;
        public event AfterDeleteNodeEvent AfterDeleteNode;
        public event ExportSchemaEvent ExportSchema;
        public event ImportSchemaEvent ImportSchema;

        /// <summary>
        /// Not readonly because RebuildTree replaces it; the constructor's call to RebuildTree is
        /// what first creates it.
        /// </summary>
        private TreeView _treeView;
        private readonly ToolStrip _toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
        private readonly ToolStripButton _addNodeButton = new ToolStripButton("Node");
        private readonly ToolStripButton _addElementButton = new ToolStripButton("Element");
        private readonly ToolStripButton _addAttributeButton = new ToolStripButton("Attribute");
        private readonly ToolStripButton _deleteButton = new ToolStripButton("Delete");
        private readonly ToolStripButton _importButton = new ToolStripButton("Import");
        private readonly ToolStripButton _exportButton = new ToolStripButton("Export");

        public SchemaTreeView()
        {
            _toolStrip.Items.AddRange(new ToolStripItem[] { _addNodeButton, _addElementButton, _addAttributeButton, _deleteButton, new ToolStripSeparator(), _importButton, _exportButton });
            _addNodeButton.ToolTipText = DttLanguageProvider.GetString(38u, 23u, "<Add node>");
            _addElementButton.ToolTipText = DttLanguageProvider.GetString(38u, 24u, "<Add element>");
            _addAttributeButton.ToolTipText = DttLanguageProvider.GetString(38u, 25u, "<Add attribute>");
            _deleteButton.ToolTipText = DttLanguageProvider.GetString(38u, 26u, "<Delete>");
            _importButton.ToolTipText = DttLanguageProvider.GetString(38u, 27u, "<Import structure from an XML or XSD file>");
            _exportButton.ToolTipText = DttLanguageProvider.GetString(38u, 28u, "<Export structure to an XSD file>");

            // The counter is read and then incremented, so the first node is Node1 and the next
            // Node2. Counters never go down on delete, so deleted names are not reused unless a
            // caller resets the counter properties.
            _addNodeButton.Click += (s, e) => AddItem(new Node("Node" + NodeCounterValue++, "1", "1"));
            _addElementButton.Click += (s, e) => AddItem(new Element("Element" + ElementCounterValue++, "string", "1", "1"));
            _addAttributeButton.Click += (s, e) => AddItem(new Attribute("Attribute" + AttributeCounterValue++, XmlTypeCode.String));
            _deleteButton.Click += (s, e) => DeleteSelected();
            // The current selection, which may be null, travels with the event; this control reads
            // and writes no files itself.
            _importButton.Click += (s, e) => ImportSchema?.Invoke(this, new TreeViewEventArgs(SelectedNode));
            _exportButton.Click += (s, e) => ExportSchema?.Invoke(this, new TreeViewEventArgs(SelectedNode));

            Controls.Add(_toolStrip);
            // RebuildTree must run before UpdateButtons, which reads _treeView.SelectedNode and
            // would otherwise find the field null.
            RebuildTree();
            UpdateButtons();
        }

        public int NodeCounterValue { get; set; } = 1;

        public int ElementCounterValue { get; set; } = 1;

        public int AttributeCounterValue { get; set; } = 1;

        public TreeNodeCollection Nodes => _treeView.Nodes;

        public TreeNode SelectedNode
        {
            get { return _treeView.SelectedNode; }
            set { _treeView.SelectedNode = value; }
        }

        /// <summary>
        /// Copies of the top-level items with everything below them, for storing.
        /// </summary>
        public TreeNode[] NodesArray => Nodes.Cast<TreeNode>().Select(n => (TreeNode)n.Clone()).ToArray();

        public void ExpandAll()
        {
            _treeView.ExpandAll();
        }

        /// <summary>
        /// Replaces the inner tree control with a fresh one, so nothing of the old tree's state
        /// (selection, drawing, handlers on removed items) carries over.
        /// </summary>
        public void RebuildTree()
        {
            var old = _treeView;
            // HideSelection false keeps the selected item highlighted while focus is on the
            // toolbar.
            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            // The inner events are re-raised with this control as sender, so handlers attached to
            // SchemaTreeView keep working after a rebuild.
            _treeView.BeforeSelect += (s, e) => BeforeSelectNode?.Invoke(this, e);
            _treeView.AfterSelect += treeView_AfterSelect;
            Controls.Add(_treeView);
            // Bringing the fill-docked tree to the front makes WinForms dock the toolbar first, so
            // the tree fills the space left below it.
            _treeView.BringToFront();

            if (old != null)
            {
                Controls.Remove(old);
                // Clearing detaches the old items before disposal; the new tree starts empty, and
                // callers refill it through Nodes.
                old.Nodes.Clear();
                old.Dispose();
            }
        }

        /// <summary>
        /// Each selection refreshes the buttons before AfterSelectNode listeners are told of it.
        /// </summary>
        public void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateButtons();
            AfterSelectNode?.Invoke(this, e);
        }

        public void ChangeImportButtonState(bool enabled)
        {
            _importButton.Enabled = enabled;
        }

        /// <summary>
        /// Walks every level depth first, setting MinOccurs on each BaseNode; items of other types
        /// are skipped, but their children are still visited.
        /// </summary>
        public void SetMinOccurAttributeFarAllNodes(TreeNodeCollection nodes, string minOccurs)
        {
            foreach (TreeNode node in nodes)
            {
                if (node is BaseNode baseNode)
                {
                    baseNode.MinOccurs = minOccurs;
                }

                SetMinOccurAttributeFarAllNodes(node.Nodes, minOccurs);
            }
        }

        /// <summary>
        /// True for the nine XSD date, time, duration and Gregorian part types; every other code,
        /// String included, gives false.
        /// </summary>
        public bool IsTimeType(XmlTypeCode type)
        {
            switch (type)
            {
                case XmlTypeCode.Date:
                case XmlTypeCode.DateTime:
                case XmlTypeCode.Time:
                case XmlTypeCode.Duration:
                case XmlTypeCode.GYear:
                case XmlTypeCode.GYearMonth:
                case XmlTypeCode.GMonth:
                case XmlTypeCode.GMonthDay:
                case XmlTypeCode.GDay:
                    return true;
                default:
                    return false;
            }
        }

        private void AddItem(TreeNode item)
        {
            var parent = SelectedNode;
            if (parent == null)
            {
                // With nothing selected, only a Node can be added, and only while the tree is
                // empty, so the tree holds at most one root.
                if (!(item is Node) || Nodes.Count > 0)
                {
                    return;
                }

                Nodes.Add(item);
            }
            else
            {
                // The item is dropped without notice when the parent cannot hold it.
                if (!CanHold(parent, item))
                {
                    return;
                }

                // Attributes stay ahead of the child elements.
                if (item is Attribute)
                {
                    // Inserting at the attribute count puts the new attribute after the existing
                    // ones: children [A1, A2, E1] give index 2 and become [A1, A2, A3, E1].
                    parent.Nodes.Insert(parent.Nodes.Cast<TreeNode>().Count(n => n is Attribute), item);
                }
                else
                {
                    parent.Nodes.Add(item);
                }

                parent.Expand();
            }

            // Selecting the new item makes it the parent for the next add, and the selection
            // change refreshes the buttons through AfterSelect.
            SelectedNode = item;
            AfterAddNode?.Invoke(this, new TreeViewEventArgs(item));
        }

        private static bool CanHold(TreeNode parent, TreeNode item)
        {
            // A Node takes any item, an Element takes only attributes, and an Attribute takes
            // nothing.
            if (parent is Node)
            {
                return true;
            }

            return parent is Element && item is Attribute;
        }

        private void DeleteSelected()
        {
            var node = SelectedNode;
            if (node == null)
            {
                return;
            }

            // The handler sees the item while it is still in the tree.
            var args = new DeleteNodeEventArgs(node);
            BeforeDeleteNode?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }

            node.Remove();
            // The removed item is detached but still passed on, so handlers can read what was
            // deleted; the buttons are then recomputed for whatever is now selected.
            AfterDeleteNode?.Invoke(this, new TreeViewEventArgs(node));
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var selected = _treeView.SelectedNode;
            // Adding a node is allowed under a Node, or as the root when the tree is empty; the
            // other buttons follow CanHold.
            _addNodeButton.Enabled = selected is Node || (selected == null && Nodes.Count == 0);
            _addElementButton.Enabled = selected is Node;
            _addAttributeButton.Enabled = selected is Node || selected is Element;
            _deleteButton.Enabled = selected != null;
        }
    }
}
