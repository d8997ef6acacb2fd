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
        private readonly ConfigModel config;
        private readonly StructureControl structure = new StructureControl { Name = "structure", Dock = DockStyle.Fill };
        private readonly NodeViewModel rootView;
        private readonly TreeView sources = new TreeView { Name = "sources", Dock = DockStyle.Fill, HideSelection = false };
        private readonly TextBox template = new TextBox { Name = "template", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsReturn = true, AcceptsTab = true, Font = new Font(FontFamily.GenericMonospace, 9f) };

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
            left.Panel2.Controls.Add(sources);
            left.Panel2.Controls.Add(nodeButtons);

            var main = new SplitContainer { Dock = DockStyle.Fill };
            main.Panel1.Controls.Add(left);
            main.Panel2.Controls.Add(template);

            Controls.Add(main);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            template.Text = config.Html ?? Resources.DefaultHtml;
            template.TextChanged += (s, e) => config.Html = template.Text;
            rootView = new NodeViewModel(config);
            structure.Views = new[] { rootView };
            sources.ItemDrag += Sources_ItemDrag;
            FillSources();
        }

        private static Button MakeButton(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => action();
            return button;
        }

        public IEnumerable<ConfigValidationError> ValidateConfig()
        {
            config.Html = template.Text;
            return config.ValidateConfig();
        }

        private NodeModel SelectedNode => structure.SelectedNode?.ViewModel.Model;

        /// <summary>A table dragged from the data sources onto the structure adds a node for it.</summary>
        private void Sources_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var table = (e.Item as DataSourceTableTreeNode)?.Table;
            if (table == null) return;
            var data = new DataObject();
            data.SetData(typeof(DataTableModel), table);
            sources.DoDragDrop(data, DragDropEffects.Link);
        }

        private void FillSources()
        {
            var images = new ImageList();
            images.Images.Add(Resources.document);
            images.Images.Add(Resources.table);
            images.Images.Add(Resources.table);
            images.Images.Add(Resources.table);
            sources.ImageList = images;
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
            var selected = sources.SelectedNode;
            if (selected is DataColumnTreeNode) selected = selected.Parent;
            var table = (selected as DataSourceTableTreeNode)?.Table
                ?? (selected as DataSourceTreeNode)?.DataSource.Tables.FirstOrDefault();
            if (table == null) return;
            (SelectedNode ?? config.Root).AddChild((SelectedNode ?? config.Root).CreateChild(table));
        }

        internal void RemoveNode()
        {
            var node = SelectedNode;
            if (node?.Parent == null) return;
            if (MessageDialogs.RemoveNodeConfirmation() != DialogResult.Yes) return;
            node.Remove();
        }

        /// <summary>
        /// Only a node reading a recordset can split the input (see NodeViewModel).
        /// </summary>
        internal void SetGenerator()
        {
            structure.SelectedNode?.ViewModel.SetAsGenerator();
        }

        /// <summary>
        /// Puts the selected node's table, with its child nodes, at the caret.
        /// </summary>
        internal void InsertTable()
        {
            var node = SelectedNode;
            if (node?.Parent == null) return;
            template.SelectedText = node.MakeTable(true).Html;
        }
    }
}
