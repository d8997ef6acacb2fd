/*
 * Lists the selected node's output columns and edits the chosen one in a property grid. ConfigForm
 * assigns Columns from ShowNode, and selecting an item shows its ColumnViewModel in the grid. Each
 * setter writes into the wrapped NodeColumnData and raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MelvitoData;

namespace ElvoRia
{
    /// <summary>
    /// One output column of a node: its name, the table column it reads and how the rows of a
    /// group are combined. Renaming it renames what the node's local fields read.
    /// </summary>
    public class ColumnViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The node owning this column, whose local fields Name renames along with it.
        /// </summary>
        private readonly NodeData node;
        private readonly IEnumerable<string> sourceColumns;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler FocusRequested;

        public ColumnViewModel(NodeData node, NodeColumnData data, IEnumerable<string> sourceColumns)
        {
            this.node = node;
            Data = data;
            this.sourceColumns = sourceColumns;
        }

        [Browsable(false)]
        public NodeColumnData Data { get; }

        [Browsable(false)]
        public IEnumerable<string> SourceColumns => sourceColumns;

        public string Name
        {
            get => Data.Name;
            set
            {
                // Local fields are rewritten before Data.Name changes, because the match uses the
                // old name. Example: renaming Price to Cost turns each local field whose value is
                // Price into Cost; external fields keep their marker.
                foreach (var item in node.Fields.Where(e => e.Kind == FieldKind.Local && e.Value == Data.Name))
                {
                    item.Value = value;
                }
                Data.Name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        [TypeConverter(typeof(ColumnSourceTypeConverter))]
        [ColumnSource(nameof(SourceColumns))]
        public string Column
        {
            get => Data.Column;
            set { Data.Column = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Column))); }
        }

        public AggregationMode Aggregation
        {
            get => Data.Aggregation;
            set { Data.Aggregation = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Aggregation))); }
        }

        public void RequestFocus() => FocusRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The output columns of the selected node, each editable in the grid below.</summary>
    public class NodeColumnsControl : UserControl
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.List, HideSelection = false, MultiSelect = false };
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Bottom, Height = 120, ToolbarVisible = false, HelpVisible = false };
        private IReadOnlyList<ColumnViewModel> columns;

        public event EventHandler FocusRequested;

        public NodeColumnsControl()
        {
            list.SmallImageList = new ImageList();
            list.SmallImageList.Images.Add(Resources.table);
            Controls.Add(list);
            Controls.Add(grid);
            // Shows the first selected item's view model, or clears the grid when nothing is
            // selected.
            list.SelectedIndexChanged += (s, e) => grid.SelectedObject = (list.SelectedItems.Cast<ColumnListViewItem>().FirstOrDefault())?.ViewModel;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IReadOnlyList<ColumnViewModel> Columns
        {
            get => columns;
            set
            {
                // Each old item's OnRemove runs before the list is cleared. A null value leaves
                // the list empty, and the grid is cleared because its object may belong to the old
                // list.
                foreach (var item in list.Items.Cast<ColumnListViewItem>()) item.OnRemove();
                list.Items.Clear();
                columns = value;
                foreach (var column in value ?? new ColumnViewModel[0]) list.Items.Add(new ColumnListViewItem(this, column));
                grid.SelectedObject = null;
            }
        }

        internal void RequestFocus() => FocusRequested?.Invoke(this, EventArgs.Empty);
    }
}
