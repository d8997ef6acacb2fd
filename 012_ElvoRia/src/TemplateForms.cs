/*
 * Provides the modal dialogs that shape the structure: a new node's columns, the total and key
 * columns of subtotals, a grand total's column, group keys, and a property sheet for a node.
 * ColumnsFormBase lays out a top-down body and OK/Cancel buttons. Each subclass adds its labels
 * and lists through the Add helpers in its constructor and fills them through set-only properties.
 * The caller reads the choice back from the Selected properties after the dialog returns OK. OK
 * runs the caller's ValidateConfig and the subclass's Validate2, and keeps the dialog open with a
 * warning while either gives a reason.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelvitoData;

namespace ElvoRia
{
    /// <summary>
    /// Base of the small structure dialogs: a column list and OK/Cancel; OK is refused while
    /// ValidateConfig gives a reason.
    /// </summary>
    public class ColumnsFormBase : Form
    {
        /// <summary>
        /// Subclasses add their controls here in order; TopDown without wrapping stacks them in one
        /// scrolling column.
        /// </summary>
        protected readonly FlowLayoutPanel Body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(8) };

        public ColumnsFormBase()
        {
            Size = new Size(360, 420);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            var ok = new Button { Text = "OK" };
            // Cancel's DialogResult closes a modal dialog by itself, while OK has none, so it
            // closes only after validation passes.
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                // A reason from the caller wins; when ValidateConfig is unset or returns null,
                // Validate2 is asked, so both checks must pass. For a grand total offered no
                // columns, Validate2 returns its message and the dialog stays open.
                var error = ValidateConfig?.Invoke() ?? Validate2();
                if (error != null)
                {
                    // The warning uses the form's caption as its title and returns without
                    // closing, so the user's choices stay in place.
                    MessageBox.Show(error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                DialogResult = DialogResult.OK;
                Close();
            };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // Body, which fills, is added before the bottom button bar, so the bar docks first and
            // Body gets the rest of the form.
            Controls.Add(Body);
            Controls.Add(buttons);
            // Enter and Escape map to OK and Cancel, and Enter goes through the same validation as
            // clicking OK.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<string> ValidateConfig { get; set; }

        /// <summary>
        /// Subclasses return their own reason to refuse OK, or null to accept; the base accepts
        /// anything.
        /// </summary>
        protected virtual string Validate2() => null;

        protected Label AddLabel(string text)
        {
            var label = new Label { Text = text, AutoSize = true };
            Body.Controls.Add(label);
            return label;
        }

        protected CheckedListBox AddChecked()
        {
            // CheckOnClick toggles a box with one click instead of first selecting the row.
            var list = new CheckedListBox { Width = 310, Height = 140, CheckOnClick = true };
            Body.Controls.Add(list);
            return list;
        }

        protected ComboBox AddCombo()
        {
            var combo = new ComboBox { Width = 310, DropDownStyle = ComboBoxStyle.DropDownList };
            Body.Controls.Add(combo);
            return combo;
        }

        /// <summary>
        /// Null values clear the list and leave it empty.
        /// </summary>
        protected static void Fill(ListBox.ObjectCollection items, IEnumerable<string> values)
        {
            items.Clear();
            foreach (var v in values ?? Enumerable.Empty<string>()) items.Add(v);
        }

        protected static void Fill(ComboBox combo, IEnumerable<string> values)
        {
            combo.Items.Clear();
            foreach (var v in values ?? Enumerable.Empty<string>()) combo.Items.Add(v);
            // Picking the first item means a combo that has values never starts with nothing
            // selected, so only an empty source leaves SelectedDataColumn null.
            if (combo.Items.Count > 0) combo.SelectedIndex = 0;
        }
    }

    /// <summary>Chooses which columns of the table a new node shows.</summary>
    public class NewNodeForm : ColumnsFormBase
    {
        private readonly CheckedListBox columns;

        public NewNodeForm()
        {
            AddLabel("Columns:");
            columns = AddChecked();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyCollection<string> Columns
        {
            get => columns.Items.Cast<string>().ToArray();
            set
            {
                Fill(columns.Items, value);
                // Every offered column starts checked. The getter returns all offered columns,
                // checked or not, while SelectedColumns gives only the checked ones.
                for (int i = 0; i < columns.Items.Count; i++) columns.SetItemChecked(i, true);
            }
        }

        public IEnumerable<string> SelectedColumns => columns.CheckedItems.Cast<string>().ToArray();

        /// <summary>
        /// Refuses OK when every column has been unchecked.
        /// </summary>
        protected override string Validate2() => SelectedColumns.Any() ? null : "Choose at least one column.";
    }

    /// <summary>Chooses the column to total and the key columns of the subtotals.</summary>
    public class TemplateSubtotalsForm : ColumnsFormBase
    {
        private readonly ComboBox data;
        private readonly CheckedListBox keys;

        public TemplateSubtotalsForm()
        {
            AddLabel("Total of:");
            data = AddCombo();
            AddLabel("For each:");
            keys = AddChecked();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<string> DataColumns { set => Fill(data, value); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<string> KeyColumns { set => Fill(keys.Items, value); }

        public string SelectedDataColumn => data.SelectedItem as string;

        public IEnumerable<string> SelectedKeyColumns => keys.CheckedItems.Cast<string>().ToArray();

        /// <summary>
        /// Only the total column is required here; no key column has to be checked unless
        /// ValidateConfig demands it.
        /// </summary>
        protected override string Validate2() => SelectedDataColumn == null ? "Choose the column to total." : null;
    }

    /// <summary>Chooses the column of the grand total.</summary>
    public class TemplateGrandTotalForm : ColumnsFormBase
    {
        private readonly ComboBox data;

        public TemplateGrandTotalForm()
        {
            Text = "Convert to Grand Total";
            AddLabel("Total of:");
            data = AddCombo();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<string> DataColumns { set => Fill(data, value); }

        public string SelectedDataColumn => data.SelectedItem as string;

        protected override string Validate2() => SelectedDataColumn == null ? "Choose the column to total." : null;
    }

    /// <summary>Chooses the key columns a node is grouped by.</summary>
    public class TemplateGroupForm : ColumnsFormBase
    {
        private readonly CheckedListBox keys;

        public TemplateGroupForm()
        {
            Text = "Convert to Group";
            AddLabel("Group by:");
            keys = AddChecked();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyCollection<string> KeyColumns { set => Fill(keys.Items, value); }

        public IEnumerable<string> SelectedKeyColumns => keys.CheckedItems.Cast<string>().ToArray();

        /// <summary>
        /// At least one key must be checked before OK is accepted.
        /// </summary>
        protected override string Validate2() => SelectedKeyColumns.Any() ? null : "Choose at least one key column.";
    }

    /// <summary>
    /// Shows and edits a node's name and how it splits the input into documents.
    /// </summary>
    public class NodePropertiesForm : Form
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

        public NodePropertiesForm()
        {
            Text = "Node Properties";
            Size = new Size(400, 360);
            StartPosition = FormStartPosition.CenterParent;
            // OK carries DialogResult.OK and closes the dialog without any check, and by then the
            // grid edits have already gone to the node.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NodeViewModel Node
        {
            // The grid edits a NodeProperties wrapper instead of the view model, so only the
            // wrapper's properties appear; null clears the grid.
            set => grid.SelectedObject = value == null ? null : new NodeProperties(value);
        }

        private class NodeProperties
        {
            private readonly NodeViewModel node;

            public NodeProperties(NodeViewModel node)
            {
                this.node = node;
            }

            public string Name
            {
                get => node.Model.Name;
                // A rename goes through the view model's RequestRename instead of setting the
                // model name here.
                set => node.RequestRename(new RenameNodeModel { Name = value });
            }

            [ReadOnly(true)]
            public string Id => node.Id;

            /// <summary>
            /// The read-only entries show where the node's data comes from and cannot be changed in
            /// the grid.
            /// </summary>
            [ReadOnly(true)]
            public string DataSource => node.Model.Data.DataSourceId;

            [ReadOnly(true)]
            public string Table => node.Model.Data.DataTable;

            [DisplayName("Document Generation")]
            public DocumentGenerationOption GenerationOption
            {
                get => node.Model.Data.GenerationOption;
                set => node.Model.Data.GenerationOption = value;
            }

            [DisplayName("Generation Columns")]
            [Description("Columns whose change starts a new document.")]
            public string GenerationColumns
            {
                get => string.Join(", ", node.Model.Data.GenerationColumns);
                // Splits on commas, trims each part and drops empty ones: " Region , ,Year"
                // becomes [Region, Year], and null or empty text gives an empty list. The getter
                // joins them back with ", ".
                set => node.Model.Data.GenerationColumns = (value ?? "").Split(',').Select(e => e.Trim()).Where(e => e.Length > 0).ToList();
            }

            /// <summary>
            /// Shown joined by commas; the property has no setter, so the grid cannot change it.
            /// </summary>
            [ReadOnly(true)]
            [DisplayName("Group Columns")]
            public string GroupColumns => string.Join(", ", node.Model.Data.GroupColumns);
        }
    }
}
