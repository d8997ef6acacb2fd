/*
 * Keeps a TreeView in step with a tree of NodeViewModel lists and turns user actions into calls on
 * those view models. Setting Views builds a root NodeContext and binds the list to a
 * BindingSource. ListChanged events from that source, and from every model's Children list, add,
 * delete, move or rebuild ViewTreeNode entries in the matching context. Drops, deletes, renames
 * and template dialogs go through the view models, and ItemAdded and ItemDeleted reach the tree
 * only as list-change events. ReadOnly blocks dropping, deleting, label edits and the context
 * menu.
 */
using DrasaFen;
using MinoFen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ElvoRia
{
    public partial class StructureControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// One constant feeds both the DefaultValue attribute and the property initializer, so the
        /// designer's default always matches the real starting value.
        /// </summary>
        private const bool DefaultAllowDrag = true;

        /// <summary>
        /// Holds only the root list; child lists are watched by handlers that InsertNode attaches
        /// directly.
        /// </summary>
        private readonly BindingSource viewsSource = new BindingSource();

        private bool readOnly;
        private IReadOnlyList<NodeViewModel> views;
        /// <summary>
        /// Pairs viewsTree.Nodes with the current Views list, and is rebuilt whenever Views is
        /// replaced.
        /// </summary>
        private NodeContext rootContext;

        [DefaultValue(false)]
        public bool ReadOnly {
            get { return readOnly; }
            set {
                if (readOnly == value) {
                    return;
                }

                readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyList<NodeViewModel> Views {
            get {
                return views;
            }
            // rootContext is built before DataSource is assigned because the BindingSource reports
            // the new list as a Reset, and the root handler rebuilds the top-level nodes from
            // whatever rootContext holds at that moment.
            set {
                if (views == value) {
                    return;
                }

                views = value;
                rootContext = new NodeContext(viewsTree.Nodes, Views);
                viewsSource.DataSource = views;
                OnPropertyChanged(nameof(Views));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public StructureControl() {
            InitializeComponent();

            // Adding order sets the image indices: document is 0, which the tree's ImageIndex and
            // SelectedImageIndex use, and table is 1.
            imageList.Images.Add(Resources.document);
            imageList.Images.Add(Resources.table);

            viewsSource.ListChanged += ViewsSource_RootListChanged;
            // Detaching in Disposed stops the BindingSource from calling back into a disposed
            // control.
            Disposed += StructureControl_Disposed;
        }

        private void StructureControl_Disposed(object sender, EventArgs e) {
            viewsSource.ListChanged -= ViewsSource_RootListChanged;
        }

        /// <summary>
        /// Reads rootContext at each event rather than capturing it, so events after a Views change
        /// go to the new context.
        /// </summary>
        private void ViewsSource_RootListChanged(object sender, ListChangedEventArgs e) {
            NodeContext context = rootContext;

            ViewsSource_ListChanged(sender, e, context);
        }

        /// <summary>
        /// Shared by the root list and every child list; context supplies the Models list plus the
        /// Nodes and Items collections, which are kept index-aligned so Items[i] and Nodes[i] are
        /// the node for Models[i]. List change types other than the four handled here are ignored.
        /// </summary>
        private void ViewsSource_ListChanged(object sender, ListChangedEventArgs e, NodeContext context) {
            switch (e.ListChangedType) {
                case ListChangedType.ItemAdded:
                    InsertNode(e.NewIndex, context);
                    break;

                case ListChangedType.ItemDeleted:
                    // For ItemDeleted, NewIndex is the position the removed item held; the node's
                    // child-list handler is detached before the node leaves, so that list's later
                    // events no longer reach it.
                    var here = context.Items[e.NewIndex];
                    here.OnRemove();
                    here.ViewModel.Children.ListChanged -= here.Context.Handler;
                    context.Items.RemoveAt(e.NewIndex);
                    here.Remove();
                    break;

                case ListChangedType.ItemMoved:
                    // Items and the tree's Nodes collection are reordered together so they stay
                    // index-aligned.
                    var item = context.Items[e.OldIndex];
                    // Example: moving from 0 to 2 in [A, B, C] gives [B, C] after the removal and
                    // [B, C, A] after the insert, done identically on both collections.
                    context.Items.RemoveAt(e.OldIndex);
                    context.Items.Insert(e.NewIndex, item);
                    context.Nodes.RemoveAt(e.OldIndex);
                    context.Nodes.Insert(e.NewIndex, item);
                    break;

                case ListChangedType.Reset:
                    // BeginUpdate holds repainting during the rebuild, and the finally block makes
                    // sure EndUpdate runs even if InsertNode throws.
                    viewsTree.BeginUpdate();
                    try {
                        // Old handlers are detached before the rebuild because InsertNode
                        // subscribes a fresh delegate for each new node.
                        foreach (ViewTreeNode node in context.Items) {
                            node.ViewModel.Children.ListChanged -= node.Context.Handler;
                        }
                        foreach (ViewTreeNode node in context.Items) {
                            node.OnRemove();
                        }
                        context.Nodes.Clear();
                        context.Items.Clear();

                        for (int i = 0; i < context.Models.Count; i += 1) {
                            InsertNode(i, context);
                        }
                    } finally {
                        viewsTree.EndUpdate();
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts the node at the same index in both collections, builds its own child context,
        /// fills it recursively and only then subscribes to the model's Children.
        /// </summary>
        private void InsertNode(int index, NodeContext parentContext) {
            var viewModel = parentContext.Models[index];

            var node = new ViewTreeNode(this, viewModel);
            parentContext.Nodes.Insert(index, node);
            parentContext.Items.Insert(index, node);

            var nodeContext = new NodeContext(node.Nodes, viewModel.Children);
            // The lambda captures nodeContext, so child-list events update this node's children;
            // storing it on node.Context keeps the exact delegate instance that later removals
            // need for unsubscribing.
            nodeContext.Handler = (sender, args) => ViewsSource_ListChanged(sender, args, nodeContext);
            node.Context = nodeContext;

            // Example: a model with children X and Y calls InsertNode(0) then InsertNode(1) on the
            // child context, so recursion depth follows the model tree.
            for (int i = 0; i < viewModel.Children.Count; i += 1) {
                InsertNode(i, nodeContext);
            }

            viewModel.Children.ListChanged += nodeContext.Handler;

            // Expands the parent so a newly added child is visible; top-level nodes have no Parent
            // and expand nothing.
            node.Parent?.Expand();
        }

        /// <summary>
        /// Receives null when nothing or a top-level node is selected; after confirmation only the
        /// view model is removed, and the tree follows through ItemDeleted.
        /// </summary>
        private void RemoveNode(ViewTreeNode node) {
            if (node == null) {
                return;
            }

            if (MessageDialogs.RemoveNodeConfirmation() == DialogResult.Yes) {
                node.ViewModel.Remove();
            }
        }

        private void viewsTree_DragEnter(object sender, DragEventArgs e) {
            DoDragEffect(e);
        }

        /// <summary>
        /// Accepts only DataTableModel data and offers only Link; if the source does not allow
        /// Link, the AND leaves None. Other data leaves Effect untouched.
        /// </summary>
        private void DoDragEffect(DragEventArgs e) {
            if (readOnly) {
                e.Effect = DragDropEffects.None;
                return;
            }

            if (e.Data.GetDataPresent(typeof(DataTableModel))) {
                e.Effect = e.AllowedEffect & DragDropEffects.Link;
            }
        }

        private bool IsChild(TreeNode parent, TreeNode node) {
            return parent.Nodes.Contains(node);
        }

        /// <summary>
        /// Depth-first search: true when node is anywhere below parent, false for parent itself.
        /// </summary>
        private bool IsDescendant(TreeNode parent, TreeNode node) {
            if (IsChild(parent, node)) {
                return true;
            }
            foreach (TreeNode child in parent.Nodes) {
                if (IsDescendant(child, node)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drag events give screen coordinates, so they are converted to client coordinates before
        /// hit-testing.
        /// </summary>
        private TreeViewHitTestInfo HitTestViews(int x, int y) {
            return viewsTree.HitTest(viewsTree.PointToClient(new System.Drawing.Point(x, y)));
        }

        private void Add(TreeViewHitTestInfo ht, Action<NodeViewModel> cb) {
            // Dropping outside any ViewTreeNode falls back to the first top-level view model.
            var parent = (ht.Node as ViewTreeNode)?.ViewModel ?? Views[0];
            cb(parent);
            viewsTree.Focus();
        }

        public event EventHandler FocusRequested;

        private void viewsTree_DragDrop(object sender, DragEventArgs e) {
            TreeViewHitTestInfo HitTest() { return HitTestViews(e.X, e.Y); }

            if (e.Data.GetDataPresent(typeof(DataTableModel))) {
                // Add new node

                var dt = (DataTableModel)e.Data.GetData(typeof(DataTableModel));

                if (dt != null) {
                    Add(HitTest(), (parent) => {
                        // Cancelling the column dialog returns from the lambda before AddChild
                        // runs, so the created node is not passed to AddChild.
                        var node = parent.Model.CreateChild(dt);
                        // Only the left Shift key is checked, read through WPF's Keyboard state
                        // rather than the drag event's KeyState.
                        if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift)) {
                            // ask for columns to use...
                            using (var frm = new NewNodeForm()) {
                                frm.Text = "New Node";
                                frm.Columns = node.DataSourceColumns;
                                if (frm.ShowDialog() != DialogResult.OK) {
                                    return;
                                }

                                node.ResetColumns(frm.SelectedColumns);
                            }
                        }
                        parent.Model.AddChild(node);
                    });
                    return;
                }
            }
        }

        private TreeNodeCollection GetCollection(TreeViewHitTestInfo ht) {
            var node = ht.Node;
            return GetCollection(node);
        }

        private TreeNodeCollection GetCollection(TreeNode node) {
            // A null node falls back to the first root's children, so items aimed outside any node
            // land under the first root, as in Add.
            return (node ?? viewsTree.Nodes[0]).Nodes;
        }

        private void viewsTree_MouseDown(object sender, MouseEventArgs e) {
            viewsTree.RightClickSelect(e);
        }

        #region Context menu

        /// <summary>
        /// The menu opens only when not read-only, a ViewTreeNode is selected, and at least one of
        /// set-as-generator, edit or remove is enabled; Properties and Templates are not consulted.
        /// Example: CanEdit true with the other two false still opens it.
        /// </summary>
        private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            if (readOnly) {
                e.Cancel = true;
                return;
            }

            var node = viewsTree.SelectedNode as ViewTreeNode;
            if (node is null) {
                e.Cancel = true;
                return;
            }

            setAsDocumentGeneratorToolStripMenuItem.Enabled = node.ViewModel.IsSetAsGeneratorEnabled;
            editToolStripMenuItem.Enabled = node.ViewModel.CanEdit;
            removeToolStripMenuItem.Enabled = node.ViewModel.CanRemove;

            e.Cancel = !setAsDocumentGeneratorToolStripMenuItem.Enabled
                    && !editToolStripMenuItem.Enabled
                    && !removeToolStripMenuItem.Enabled;
        }

        private void viewsTree_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.Delete:
                    // Only Delete checks readOnly here; F2 relies on BeforeLabelEdit, which
                    // cancels edits in read-only mode and on top-level nodes.
                    if (!readOnly) {
                        RemoveSelected();
                    }
                    break;

                case Keys.F2:
                    SelectedNode?.BeginEdit();
                    break;
            }
        }

        /// <summary>
        /// Returns null for no selection, a non-ViewTreeNode, or a top-level node, so removing,
        /// editing, setting the generator and every template or properties dialog skip top-level
        /// nodes.
        /// </summary>
        private ViewTreeNode NonRootSelectedNode {
            get {
                var node = viewsTree.SelectedNode as ViewTreeNode;
                if (node is null) {
                    return null;
                }

                if (node.Parent is null) {
                    return null;
                }

                return node;
            }
        }

        private void RemoveSelected() {
            RemoveNode(NonRootSelectedNode);
            viewsTree.Focus();
        }
        private void removeToolStripMenuItem_Click(object sender, EventArgs e) {
            RemoveSelected();
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e) {
            NonRootSelectedNode?.BeginEdit();
        }

        private void viewsTree_AfterSelect(object sender, TreeViewEventArgs e) {
            // Unknown means the selection changed from code rather than by mouse or keyboard; only
            // user selections reach ViewModel.Select.
            if (e.Action == TreeViewAction.Unknown) {
                return;
            }
            if (e.Node is ViewTreeNode) {
                SelectedNode?.ViewModel.Select();
            }
        }

        /// <summary>
        /// Node currently under label edit, handed to the draw routine; null when no edit is
        /// running.
        /// </summary>
        private TreeNode editedNode;

        private void viewsTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e) {
            e.CancelEdit = readOnly || e.Node?.Parent is null;

            if (e.CancelEdit) {
                editedNode = null;
            } else {
                editedNode = e.Node;
            }
        }

        private void viewsTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e) {
            editedNode = null;
            // The edit is always cancelled so the tree keeps its old text; a non-blank label is
            // trimmed and sent as a rename request instead, for example "  Sales " becomes
            // "Sales". A cancelled edit has a null Label and is ignored.
            e.CancelEdit = true;
            if (!string.IsNullOrWhiteSpace(e.Label)) {
                string name = e.Label.Trim();
                (e.Node as ViewTreeNode)?.ViewModel.RequestRename(new RenameNodeModel { Name = name });
            }
        }

        #endregion
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(true)]
        public ViewTreeNode SelectedNode {
            get {
                return viewsTree.SelectedNode as ViewTreeNode;
            }
        }

        [DefaultValue(DefaultAllowDrag)]
        public bool AllowDrag { get; set; } = DefaultAllowDrag;

        private void viewsTree_DragOver(object sender, DragEventArgs e) {
            DoDragEffect(e);
        }
        /// <summary>
        /// The dragged node is stored under its own type plus a string form of its Id for other
        /// drop targets, and only Copy is offered. This tree's own drag handlers accept only
        /// DataTableModel, so dropping a node back here does nothing.
        /// </summary>
        private void viewsTree_ItemDrag(object sender, ItemDragEventArgs e) {
            if (!AllowDrag) {
                return;
            }
            var item = e.Item as ViewTreeNode;
            if (item is null) {
                return;
            }

            var obj = new DataObject();
            obj.SetData(typeof(ViewTreeNode), item);
            SetWysiwygEditorCompatibleData(obj, item.ViewModel.Id);

            DoDragDrop(obj, DragDropEffects.Copy);
        }

        private void SetWysiwygEditorCompatibleData(DataObject obj, string value) {
            obj.SetData(typeof(string), MinoFen.DataMarker.WrapNode(value));
        }

        private void setAsDocumentGeneratorToolStripMenuItem_Click(object sender, EventArgs e) {
            NonRootSelectedNode?.ViewModel.SetAsGenerator();
        }

        internal void RequestFocus() {
            FocusRequested?.Invoke(this, EventArgs.Empty);
        }

        private void ForSelectedNode(Action<NodeViewModel> cb) {
            var model = NonRootSelectedNode?.ViewModel;
            if (model is null) {
                return;
            }
            cb(model);
        }

        /// <summary>
        /// ValidateConfig is a closure that reads SelectedKeyColumns when the form runs it, so the
        /// current selection is checked; data columns come from the data source, key columns from
        /// the node's own columns.
        /// </summary>
        private void SubtotalsToolStripMenuItem_Click(object sender, EventArgs e) {
            ForSelectedNodeForm<TemplateSubtotalsForm>(
                (form, model) => {
                    form.Text = "Add Subtotals";
                    form.DataColumns = model.DataSourceColumnNames;
                    form.KeyColumns = model.ColumnNames;
                    form.ValidateConfig = () => {
                        return model.ValidateSubtotalsKey(form.SelectedKeyColumns);
                    };
                },
                (form, model) => {
                    model.Model.Subtotals(form.SelectedDataColumn, form.SelectedKeyColumns);
                });
        }

        private void GrandTotalToolStripMenuItem_Click(object sender, EventArgs e) {
            ForSelectedNodeForm<TemplateGrandTotalForm>(
                (form, model) => {
                    form.DataColumns = model.DataSourceColumnNames;
                },
                (form, model) => {
                    model.Model.GrandTotal(form.SelectedDataColumn);
                });
        }

        private void GroupToolStripMenuItem_Click(object sender, EventArgs e) {
            ForSelectedNodeForm<TemplateGroupForm>(
                (form, model) => {
                    // Unlike the other templates, KeyColumns here receives DataSourceColumns
                    // rather than a list of names.
                    form.KeyColumns = model.DataSourceColumns;
                },
                (form, model) => {
                    model.Model.Group(form.SelectedKeyColumns);
                });
        }

        private void ViewsTree_DrawNode(object sender, DrawTreeNodeEventArgs e) {
            viewsTree.DrawAlwaysHighlighted(e, editedNode);
        }

        private void ConvertToFlatTableToolStripMenuItem_Click(object sender, EventArgs e) {
            // Uses the subtotals form with the same setup and validation; only the title and the
            // final Flat call differ.
            ForSelectedNodeForm<TemplateSubtotalsForm>(
                (form, model) => {
                    form.Text = "Convert to Flat Table";
                    form.DataColumns = model.DataSourceColumnNames;
                    form.KeyColumns = model.ColumnNames;
                    form.ValidateConfig = () => {
                        return model.ValidateSubtotalsKey(form.SelectedKeyColumns);
                    };
                },
                (form, model) => {
                    model.Model.Flat(form.SelectedDataColumn, form.SelectedKeyColumns);
                });
        }

        /// <summary>
        /// Does nothing without a non-root selection. A new form is created and disposed on each
        /// call; prepare and execute may be null, and execute runs only when the dialog returns OK.
        /// </summary>
        public void ForSelectedNodeForm<T>(Action<T, NodeViewModel> prepare, Action<T, NodeViewModel> execute) where T : Form, new() {
            ForSelectedNode((model) => {

                using (var form = new T()) {
                    prepare?.Invoke(form, model);
                    if (form.ShowDialog() != DialogResult.OK) {
                        return;
                    }

                    execute?.Invoke(form, model);
                }
            });
        }

        private void PropertiesToolStripMenuItem_Click(object sender, EventArgs e) {
            // No execute step is given, so after prepare sets Node only the dialog itself runs.
            ForSelectedNodeForm<NodePropertiesForm>((form, node) => form.Node = node, null);
        }
    }
}
