/*
 * Two-pane editor over a Transformation: each schema-set setter fills a tree with one node per
 * element and attribute, and each node's Tag holds its slash path. AddMapping, reached by
 * drag-and-drop or the Map button, pairs an input Tag with an output Tag in the transformation.
 * Every change is made to the transformation first. SortMappings then puts the mappings in
 * output-tree order, and ShowTransformation rebuilds the list, grid and script box from the
 * transformation. Parameter and script edits flow back the other way, guarded by _updating so that
 * refilling the controls is not read back as user input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;
using Dtl.Config.Interfaces;
using Dtl.Shared.DataObjects;
using RALVANO.StrongTypes;

namespace Dtl.Config.Ui.Controls
{
    /// <summary>
    /// The mapping editor: the input structure on the left, the output structure on the right.
    /// Dragging an input item onto an output item (or selecting both and pressing Map) adds a
    /// mapping; the mappings are kept in the order of the output structure. The Parameters and
    /// Script pages edit the transformation's parameters and exposed script.
    /// </summary>
    public class DtlControl : UserControl, IDtlConfiguration
    {
        private readonly Label _sourceTitle = new Label { Dock = DockStyle.Top, Height = 18 };
        private readonly Label _destinationTitle = new Label { Dock = DockStyle.Top, Height = 18 };
        private readonly TreeView _sourceTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly TreeView _destinationTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, AllowDrop = true };
        private readonly ListView _mappingList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly DataGridView _parameterGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };
        private readonly TextBox _scriptBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true, AcceptsTab = true };
        private readonly GroupBox _tipBox = new GroupBox { Dock = DockStyle.Top, Height = 40 };
        private readonly Label _tipLabel = new Label { Dock = DockStyle.Fill };
        private readonly Button _mapButton = new Button { Text = "Map", Dock = DockStyle.Left, Width = 75 };
        private readonly Button _removeButton = new Button { Text = "Remove", Dock = DockStyle.Left, Width = 75 };

        /// <summary>
        /// Never null: it starts as an empty Transformation and the Transformation setter swaps
        /// null for a new one.
        /// </summary>
        private Transformation _transformation = new Transformation();
        private XmlSchemaSet _sourceSchemaSet = new XmlSchemaSet();
        private XmlSchemaSet _destinationSchemaSet = new XmlSchemaSet();
        private IDatabaseConnectionsManager _connectionsManager;
        /// <summary>
        /// True only while ShowTransformation refills the controls. If the grid's RowsRemoved or
        /// CellValueChanged fired during that refill without this flag, ReadParameters would clear
        /// the transformation's parameters before they were shown.
        /// </summary>
        private bool _updating;

        public DtlControl()
        {
            // Each Fill-docked tree is added before its Top-docked title, so docking places the
            // title first and the tree takes the remaining space.
            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(_sourceTree);
            split.Panel1.Controls.Add(_sourceTitle);
            split.Panel2.Controls.Add(_destinationTree);
            split.Panel2.Controls.Add(_destinationTitle);

            _mappingList.Columns.Add("Input", 250);
            _mappingList.Columns.Add("Output", 250);
            _parameterGrid.Columns.Add("Name", "Name");
            _parameterGrid.Columns.Add("Value", "Value");

            var buttons = new Panel { Dock = DockStyle.Top, Height = 26 };
            // Both buttons dock Left; the one added later is docked first, so Map ends up
            // leftmost.
            buttons.Controls.Add(_removeButton);
            buttons.Controls.Add(_mapButton);
            var mappingPage = new TabPage("Mappings");
            mappingPage.Controls.Add(_mappingList);
            mappingPage.Controls.Add(buttons);
            var parameterPage = new TabPage("Parameters");
            parameterPage.Controls.Add(_parameterGrid);
            var scriptPage = new TabPage("Script");
            scriptPage.Controls.Add(_scriptBox);
            var pages = new TabControl { Dock = DockStyle.Bottom, Height = 150 };
            pages.TabPages.Add(mappingPage);
            pages.TabPages.Add(parameterPage);
            pages.TabPages.Add(scriptPage);

            _tipBox.Controls.Add(_tipLabel);
            // The Fill split is added before the Bottom tab pages and the Top tip box, so it gets
            // whatever space those two leave.
            Controls.Add(split);
            Controls.Add(pages);
            Controls.Add(_tipBox);

            // The drag carries the source TreeNode itself. DragOver accepts any data holding a
            // TreeNode, and AddMapping later checks which tree it belongs to.
            _sourceTree.ItemDrag += (s, e) => DoDragDrop(e.Item, DragDropEffects.Link);
            _destinationTree.DragOver += (s, e) => e.Effect = e.Data.GetDataPresent(typeof(TreeNode)) ? DragDropEffects.Link : DragDropEffects.None;
            _destinationTree.DragDrop += DestinationTree_DragDrop;
            // Uses the current selection in each tree; AddMapping ignores the click when either
            // selection is missing.
            _mapButton.Click += (s, e) => AddMapping(_sourceTree.SelectedNode, _destinationTree.SelectedNode);
            _removeButton.Click += (s, e) => RemoveSelectedMappings();
            // Any cell edit or removed row rebuilds the whole parameter list from the grid rather
            // than patching one entry.
            _parameterGrid.CellValueChanged += (s, e) => ReadParameters();
            _parameterGrid.RowsRemoved += (s, e) => ReadParameters();
            _scriptBox.TextChanged += (s, e) =>
            {
                if (!_updating)
                {
                    _transformation.Script = _scriptBox.Text;
                }
            };
        }

        public string SourcePaneTitle
        {
            get { return _sourceTitle.Text; }
            set { _sourceTitle.Text = value; }
        }

        public string DestinationPaneTitle
        {
            get { return _destinationTitle.Text; }
            set { _destinationTitle.Text = value; }
        }

        public string Tip
        {
            get { return _tipLabel.Text; }
            set { _tipLabel.Text = value; }
        }

        public string TipsText
        {
            get { return _tipBox.Text; }
            set { _tipBox.Text = value; }
        }

        /// <summary>
        /// Whether the editor may be used; when false the trees and mapping buttons are disabled.
        /// </summary>
        public bool IsValidUiState
        {
            // Reads back the Map button's state. The setter disables only the trees and the two
            // buttons; the parameter grid and script box stay editable.
            get { return _mapButton.Enabled; }
            set
            {
                _mapButton.Enabled = value;
                _removeButton.Enabled = value;
                _sourceTree.Enabled = value;
                _destinationTree.Enabled = value;
            }
        }

        public XmlSchemaSet SourceSchemaSet
        {
            get { return _sourceSchemaSet; }
            set
            {
                // Null becomes an empty set, so FillTree always has a set to compile and the tree
                // simply ends up empty.
                _sourceSchemaSet = value ?? new XmlSchemaSet();
                FillTree(_sourceTree, _sourceSchemaSet);
            }
        }

        public XmlSchemaSet DestinationSchemaSet
        {
            get { return _destinationSchemaSet; }
            set
            {
                _destinationSchemaSet = value ?? new XmlSchemaSet();
                FillTree(_destinationTree, _destinationSchemaSet);
                // The mapping order depends only on the output tree, so only this setter re-sorts;
                // the source setter leaves the mappings alone.
                SortMappings();
                ShowTransformation();
            }
        }

        public Transformation Transformation
        {
            get { return _transformation; }
            set
            {
                // Redisplays without sorting, so the mappings keep the order they were stored in.
                _transformation = value ?? new Transformation();
                ShowTransformation();
            }
        }

        public void SetConnectionsManager(IDatabaseConnectionsManager connectionsManager)
        {
            _connectionsManager = connectionsManager;
        }

        public void Clear()
        {
            // Drops only the mappings; parameters and script are kept and shown again unchanged.
            _transformation.Mappings.Clear();
            ShowTransformation();
        }

        private void DestinationTree_DragDrop(object sender, DragEventArgs e)
        {
            var source = (TreeNode)e.Data.GetData(typeof(TreeNode));
            // The drop point arrives in screen coordinates and is converted to tree coordinates
            // before the hit test. Dropping on empty space gives a null target, which AddMapping
            // ignores.
            var target = _destinationTree.GetNodeAt(_destinationTree.PointToClient(new Point(e.X, e.Y)));
            AddMapping(source, target);
        }

        /// <summary>
        /// Maps an input item to an output item; an output item takes one mapping, so an earlier
        /// mapping to it is replaced.
        /// </summary>
        public void AddMapping(TreeNode source, TreeNode destination)
        {
            // The TreeView checks require the first node to come from the input tree and the
            // second from the output tree, so each Tag is a path from the correct side.
            if (source == null || destination == null || source.TreeView != _sourceTree || destination.TreeView != _destinationTree)
            {
                return;
            }

            var destinationPath = (string)destination.Tag;
            // For example, mapping /A/X and then /B/X onto /Out/Y leaves one mapping, /B/X to
            // /Out/Y, because the earlier one is removed by its destination.
            _transformation.Mappings.RemoveAll(m => m.Destination == destinationPath);
            _transformation.Mappings.Add(new Mapping((string)source.Tag, destinationPath));
            SortMappings();
            ShowTransformation();
        }

        private void RemoveSelectedMappings()
        {
            // Each item's Tag is the Mapping object set by ShowTransformation, so Remove finds it
            // by reference. The list is then rebuilt from what remains.
            foreach (ListViewItem item in _mappingList.SelectedItems)
            {
                _transformation.Mappings.Remove((Mapping)item.Tag);
            }

            ShowTransformation();
        }

        private void ReadParameters()
        {
            if (_updating)
            {
                return;
            }

            // The parameter list is rebuilt from scratch. The placeholder new row and rows with an
            // empty name are skipped, and a missing value becomes an empty string. For example,
            // rows (A, empty) and (empty, x) give one parameter, A with "".
            _transformation.Parameters.Clear();
            foreach (DataGridViewRow row in _parameterGrid.Rows)
            {
                var name = row.Cells[0].Value as string;
                if (!row.IsNewRow && !string.IsNullOrEmpty(name))
                {
                    _transformation.Parameters.Add(new TransformationParameter(name, row.Cells[1].Value as string ?? string.Empty));
                }
            }
        }

        /// <summary>
        /// Orders the mappings as their destinations stand in the output structure; mappings to
        /// items not in it keep their place at the end.
        /// </summary>
        private void SortMappings()
        {
            // Numbers each output path by its depth-first position. For example, /Root is 0,
            // /Root/@id is 1 and /Root/Item is 2, because attribute nodes are added before child
            // elements.
            var order = new Dictionary<string, int>();
            foreach (var node in AllNodes(_destinationTree.Nodes))
            {
                order[(string)node.Tag] = order.Count;
            }

            // A destination not in the tree gets the key order.Count + i, past every tree position
            // and rising with its current index i. With three tree nodes, such a mapping at index
            // 1 gets key 4. OrderBy is stable, so ties keep their existing order.
            var sorted = _transformation.Mappings
                .Select((m, i) => new { Mapping = m, Key = order.TryGetValue(m.Destination, out var index) ? index : order.Count + i })
                .OrderBy(x => x.Key)
                .Select(x => x.Mapping)
                .ToList();
            // Mappings has only a getter, so the same list instance is emptied and refilled.
            _transformation.Mappings.Clear();
            _transformation.Mappings.AddRange(sorted);
        }

        /// <summary>
        /// Yields in preorder, each parent before its children, which is the top-to-bottom order of
        /// a fully expanded tree.
        /// </summary>
        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private void ShowTransformation()
        {
            _updating = true;
            // The finally clause resets _updating even if refilling throws; otherwise later grid
            // and script edits would be ignored.
            try
            {
                _mappingList.Items.Clear();
                foreach (var mapping in _transformation.Mappings)
                {
                    _mappingList.Items.Add(new ListViewItem(new[] { mapping.Source, mapping.Destination }) { Tag = mapping });
                }

                _parameterGrid.Rows.Clear();
                foreach (var parameter in _transformation.Parameters)
                {
                    _parameterGrid.Rows.Add(parameter.Name, parameter.Value);
                }

                // Setting the text raises TextChanged, which _updating turns into a no-op.
                _scriptBox.Text = _transformation.Script;
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>
        /// One tree item per element and attribute of the schema's global elements; the Tag holds
        /// the item's path. Recursive types stop where they would repeat.
        /// </summary>
        private static void FillTree(TreeView tree, XmlSchemaSet set)
        {
            // EndUpdate sits in finally so the tree repaints even when Compile throws on an
            // invalid set. In that case the exception propagates and the tree is left empty.
            tree.BeginUpdate();
            tree.Nodes.Clear();
            try
            {
                if (!set.IsCompiled)
                {
                    set.Compile();
                }

                foreach (XmlSchemaElement element in set.GlobalElements.Values)
                {
                    // Each global element starts with an empty prefix, giving a Tag such as
                    // "/Orders", and gets its own set of types on the current branch.
                    AddElement(tree.Nodes, element, string.Empty, new HashSet<XmlSchemaType>());
                }
            }
            finally
            {
                tree.EndUpdate();
            }

            tree.ExpandAll();
        }

        private static void AddElement(TreeNodeCollection nodes, XmlSchemaElement element, string parentPath, HashSet<XmlSchemaType> path)
        {
            var name = element.QualifiedName.Name;
            var itemPath = parentPath + "/" + name;
            // The " [*]" marker goes only on the display text. For example, Order with maxOccurs
            // unbounded under /Orders shows "Order [*]" but its Tag stays "/Orders/Order", as
            // mapping paths expect.
            var repeats = element.MaxOccurs > 1 ? " [*]" : string.Empty;
            var node = nodes.Add(name + repeats);
            node.Tag = itemPath;

            // Simple-typed elements are leaves. So is an element whose complex type is already on
            // the chain from the root, which ends the recursion. For example, a Node type
            // containing Node shows one nested Node with no attributes or children.
            if (!(element.ElementSchemaType is XmlSchemaComplexType complexType) || path.Contains(complexType))
            {
                return;
            }

            foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values)
            {
                // Attribute Tags use "@", as in /Orders/@date, matching the path form that Mapping
                // and the engine read.
                node.Nodes.Add("@" + attribute.QualifiedName.Name).Tag = itemPath + "/@" + attribute.QualifiedName.Name;
            }

            // The type is added only while its content is walked and is then removed. So the set
            // holds just the current branch, and the same type can still expand fully in sibling
            // branches.
            path.Add(complexType);
            AddParticle(node.Nodes, complexType.ContentTypeParticle, itemPath, path);
            path.Remove(complexType);
        }

        private static void AddParticle(TreeNodeCollection nodes, XmlSchemaParticle particle, string parentPath, HashSet<XmlSchemaType> path)
        {
            // Sequence, choice and all groups are flattened into the same level, so every
            // alternative of a choice appears. Wildcards and empty content add no nodes.
            if (particle is XmlSchemaElement element)
            {
                AddElement(nodes, element, parentPath, path);
            }
            else if (particle is XmlSchemaGroupBase group)
            {
                foreach (XmlSchemaParticle item in group.Items)
                {
                    AddParticle(nodes, item, parentPath, path);
                }
            }
        }
    }
}
