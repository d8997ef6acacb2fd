/*
 * Edits one report step in a form. The left side holds the node structure tree, the selected
 * node's output columns, the data sources tree and the node buttons; the right side holds the HTML
 * template editor. The constructor wires the editor's delegates straight to the ConfigModel, so
 * field, resource and template edits change the model at once. currentNode tracks which node's
 * fields the editor shows. The node buttons act on the node selected in the structure, falling
 * back to the root, and on the table selected in the sources tree. ValidateConfig pushes the
 * editor's pending text into the model before checking it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrasaFen;
using MelvitoData;

namespace ElvoRia
{
    /// <summary>
    /// The step editor: the node structure with the data sources the task offers, and the HTML
    /// template. A node reads one table of a data source; its table can be put into the template,
    /// and the generator node splits the input into documents.
    /// </summary>
    public class ConfigForm : Form
    {
        /// <summary>
        /// The step being edited; the handlers below write into this object directly rather than
        /// into a copy.
        /// </summary>
        private readonly ConfigModel config;
        private readonly StructureControl structure = new StructureControl { Name = "structure", Dock = DockStyle.Fill };
        private readonly NodeViewModel rootView;
        private readonly TreeView sources = new TreeView { Name = "sources", Dock = DockStyle.Fill, HideSelection = false };
        private readonly NodeEditorControl editor = new NodeEditorControl { Dock = DockStyle.Fill };
        private readonly NodeColumnsControl columnsControl = new NodeColumnsControl { Dock = DockStyle.Bottom, Height = 180 };
        /// <summary>
        /// The node whose fields the editor shows, set only by ShowNode; when it is null, AddField
        /// falls back to the root and field removal changes nothing.
        /// </summary>
        private NodeModel currentNode;

        public ISimpleStorage Storage { get; set; }
        public bool IsNew { get; set; }

        public ConfigForm(ConfigModel config)
        {
            this.config = config;
            Text = "HTML Document Formatter - " + config.Data.Name;
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            Icon = Resources.ToolIcon;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            ok.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };
            cancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            // RightToLeft flow puts the first added button, Cancel, at the right edge with OK to
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            var nodeButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 64 };
            nodeButtons.Controls.Add(MakeButton("Add Node", AddNode));
            nodeButtons.Controls.Add(MakeButton("Remove", RemoveNode));
            nodeButtons.Controls.Add(MakeButton("Generator", SetGenerator));
            nodeButtons.Controls.Add(MakeButton("Insert Table", InsertTable));

            var left = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            left.Panel1.Controls.Add(structure);
            // structure fills the upper pane and columnsControl, docked to the bottom, takes 180
            // pixels below it; WinForms lays out the later-added Bottom control first, so the Fill
            // control gets what remains.
            left.Panel1.Controls.Add(columnsControl);
            left.Panel2.Controls.Add(sources);
            left.Panel2.Controls.Add(nodeButtons);

            var main = new SplitContainer { Dock = DockStyle.Fill };
            main.Panel1.Controls.Add(left);
            main.Panel2.Controls.Add(editor);

            Controls.Add(main);
            // Added after main so the button strip claims the bottom before main fills the rest.
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            // A step without saved HTML starts from the default template.
            editor.Html = config.Html ?? Resources.DefaultHtml;
            // Every change to the editor's Html is copied into config.Html, so the model follows
            // the editor as the user types.
            editor.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(NodeEditorControl.Html)) config.Html = editor.Html; };
            // The structure tree shows one root view built over the whole config; selecting a node
            // in it refreshes the fields and columns panes through ShowNode.
            rootView = new NodeViewModel(config);
            rootView.NodeSelected += (s, view) => ShowNode(view.Model);
            structure.Views = new[] { rootView };
            editor.AddFieldDelegate = AddField;
            editor.RemoveFieldDelegate = f => { currentNode?.Data.Fields.Remove(f.Data); ShowNode(currentNode); };
            // Duplicating adds a field with the same name and value; AddField makes the name
            // unique and takes kind, error mode and format from the original.
            editor.DuplicateFieldDelegate = f => AddField(new NewFieldModel { Name = f.Name, Value = f.Value }, f.Data);
            editor.AddResourceDelegate = AddResource;
            editor.RemoveResourceDelegate = r => { config.Tool.Resources.Remove(r.Data); ShowResources(); };
            // Replaces the resource list with a new list built from the editor's list, then
            // redraws the resources.
            editor.SetResourcesDelegate = list => { config.Tool.Resources = list.ToList(); ShowResources(); };
            editor.ExtractDelegate = ExtractResources;
            // A view dropped into the editor is resolved to the config node whose Id matches it,
            // or to null when none does.
            editor.ViewDrop += (s, e) => e.Resolved = config.Nodes.FirstOrDefault(n => n.Id == e.View);
            // Starts on the root node, and fills the sources tree last, after its drag handler is
            // attached.
            ShowNode(config.Root);
            ShowResources();
            sources.ItemDrag += Sources_ItemDrag;
            FillSources();
        }

        /// <summary>
        /// Searches the control tree depth first for a TextBox named template and returns the first
        /// one found, or null; InsertTable uses it to reach the template text.
        /// </summary>
        private static TextBox FindTemplateBox(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is TextBox box && box.Name == "template") return box;
                var found = FindTemplateBox(c);
                if (found != null) return found;
            }
            return null;
        }

        private static Button MakeButton(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => action();
            return button;
        }

        /// <summary>
        /// Commits the editor's pending edit and copies its HTML into the model before validating,
        /// so the check sees what is on screen.
        /// </summary>
        public IEnumerable<ConfigValidationError> ValidateConfig()
        {
            editor.Commit();
            config.Html = editor.Html;
            return config.ValidateConfig();
        }

        /// <summary>The fields editor shows the fields of the node chosen in the structure.</summary>
        private void ShowNode(NodeModel node)
        {
            currentNode = node;
            // A null node clears the panes: no source columns, and null field and column lists.
            var columns = node?.DataSourceColumns ?? new string[0];
            editor.Columns = columns;
            // Each field view model gets the node's source columns, so its Value can offer them as
            // choices.
            editor.Fields = node?.Data.Fields.Select(e => new FieldViewModel(e, columns)).ToList();
            columnsControl.Columns = node?.Data.Columns.Select(e => new ColumnViewModel(node.Data, e, columns)).ToList();
        }

        /// <summary>
        /// Adds a field to the current node: a marker such as {=Variables("x")} gives an external
        /// field, anything else a field on the column of that name. The name is made unique.
        /// </summary>
        private bool AddField(NewFieldModel field) => AddField(field, null);

        /// <summary>
        /// Works on the current node or, when none is selected, on the root. Example: with fields
        /// Field and Field2 present, a blank name becomes Field, then Field2, and settles on
        /// Field3, because suffixes start at 2. The unique name is written back into field.Name so
        /// the caller sees it. Always returns true.
        /// </summary>
        private bool AddField(NewFieldModel field, FieldData copyOf)
        {
            var node = currentNode ?? config.Root;
            var names = new HashSet<string>(node.Data.Fields.Select(e => e.Name));
            var name = string.IsNullOrWhiteSpace(field.Name) ? "Field" : field.Name.Trim();
            var unique = name;
            for (var i = 2; names.Contains(unique); i++) unique = name + i;
            field.Name = unique;
            // External only when MinoFen.BpaMarker.IsValid accepts the value; a duplicate keeps
            // its original's kind instead.
            var external = MinoFen.BpaMarker.IsValid(field.Value);
            node.Data.Fields.Add(new FieldData
            {
                Name = unique,
                Kind = copyOf?.Kind ?? (external ? FieldKind.External : FieldKind.Local),
                Value = field.Value,
                ErrorMode = copyOf?.ErrorMode ?? FieldErrorMode.Embed,
                Format = copyOf?.Format ?? new FieldFormatData(),
            });
            // Redraws the panes for the node that got the field, which also makes it current.
            ShowNode(node);
            return true;
        }

        private void ShowResources()
        {
            // A null resource list shows as empty.
            editor.Resources = (config.Tool.Resources ?? new List<ResourceData>()).Select(e => new ResourceViewModel(e)).ToList();
        }

        private bool AddResource()
        {
            using (var dialog = new OpenFileDialog { Filter = "Images and styles|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.svg;*.css|All files|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                var name = System.IO.Path.GetFileName(dialog.FileName);
                // Resources are keyed by file name alone, without folder, so adding a file with a
                // name already present replaces that resource.
                config.Tool.Resources.RemoveAll(e => e.Name == name);
                // The whole file is read into memory and stored with the step.
                config.Tool.Resources.Add(new ResourceData { Name = name, Data = System.IO.File.ReadAllBytes(dialog.FileName) });
                ShowResources();
                return true;
            }
        }

        private void ExtractResources()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                foreach (var resource in config.Tool.Resources)
                {
                    // Each resource is written under its name into the chosen folder, replacing
                    // any file of that name; a resource without data gives an empty file.
                    System.IO.File.WriteAllBytes(System.IO.Path.Combine(dialog.SelectedPath, resource.Name), resource.Data ?? new byte[0]);
                }
            }
        }

        /// <summary>
        /// The model behind the structure tree's selection, or null when nothing is selected.
        /// </summary>
        private NodeModel SelectedNode => structure.SelectedNode?.ViewModel.Model;

        /// <summary>A table dragged from the data sources onto the structure adds a node for it.</summary>
        private void Sources_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only table items start a drag; sources and columns are ignored.
            var table = (e.Item as DataSourceTableTreeNode)?.Table;
            if (table == null) return;
            var data = new DataObject();
            // The table model is stored under its type as the format key, so a drop target can
            // read it back.
            data.SetData(typeof(DataTableModel), table);
            sources.DoDragDrop(data, DragDropEffects.Link);
        }

        private void FillSources()
        {
            // One document image followed by three table images; the tree's nodes pick their icons
            // from this list.
            var images = new ImageList();
            images.Images.Add(Resources.document);
            images.Images.Add(Resources.table);
            images.Images.Add(Resources.table);
            images.Images.Add(Resources.table);
            sources.ImageList = images;
            // Cleared first so that refilling does not duplicate the sources.
            sources.Nodes.Clear();
            foreach (var ds in config.Tool.CurrentDataSources ?? new List<DataSourceData>())
            {
                sources.Nodes.Add(new DataSourceTreeNode(new DataSourceModel(ds)));
            }
            sources.ExpandAll();
        }

        /// <summary>
        /// Adds a node for the chosen table (or the only table of the chosen source) under the
        /// selected node.
        /// </summary>
        internal void AddNode()
        {
            // A selected column stands for its table, and a selected source for its first table;
            // when nothing usable is selected, nothing is added.
            var selected = sources.SelectedNode;
            if (selected is DataColumnTreeNode) selected = selected.Parent;
            var table = (selected as DataSourceTableTreeNode)?.Table
                ?? (selected as DataSourceTreeNode)?.DataSource.Tables.FirstOrDefault();
            if (table == null) return;
            // The new node goes under the node selected in the structure, or under the root.
            var parent = SelectedNode ?? config.Root;
            parent.AddChild(parent.CreateChild(table));
        }

        internal void RemoveNode()
        {
            var node = SelectedNode;
            // The root, having no parent, can't be removed; nothing happens without a selection or
            // a Yes answer.
            if (node?.Parent == null) return;
            if (MessageDialogs.RemoveNodeConfirmation() != DialogResult.Yes) return;
            node.Remove();
        }

        /// <summary>
        /// Only a node reading a recordset can split the input (see NodeViewModel).
        /// </summary>
        internal void SetGenerator()
        {
            // Does nothing when no node is selected in the structure.
            structure.SelectedNode?.ViewModel.SetAsGenerator();
        }

        /// <summary>
        /// Puts the selected node's table, with its child nodes, at the caret.
        /// </summary>
        internal void InsertTable()
        {
            var node = SelectedNode;
            // An empty selection or the root, which has no parent, inserts nothing.
            if (node?.Parent == null) return;
            var template = FindTemplateBox(this);
            // Replaces the template box's selected text, or inserts at the caret when nothing is
            // selected; without a template box nothing happens.
            if (template != null) template.SelectedText = node.MakeTable(true).Html;
        }
    }
}
