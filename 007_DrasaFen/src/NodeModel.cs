using System;
using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace DrasaFen
{
    /// <summary>
    /// Design-time view of one node of the template structure: its stored data with the data
    /// source and table it reads, its child nodes and its output columns. Changes made here go
    /// straight into the stored node data.
    /// </summary>
    public class NodeModel
    {
        public readonly NodeData Data;
        public readonly ToolData Tool;

        public event EventHandler<NodeModel> ChildAdded;
        public event EventHandler<NodeModel> ChildRemoved;
        public event EventHandler Changed;

        public NodeModel(ToolData tool, NodeModel parent, NodeData data)
        {
            Tool = tool;
            Parent = parent;
            Data = data;
            Children = data.Children.Select(e => new NodeModel(tool, this, e)).ToList();
            Columns = data.Columns.Select(e => new ColumnModel(this, e)).ToList();
        }

        /// <summary>The configuration the node belongs to; set on the root and handed down.</summary>
        public ConfigModel Config
        {
            get => config ?? Parent?.Config;
            internal set => config = value;
        }

        private ConfigModel config;

        public string Id => Data.Id;

        public string Name
        {
            get => Data.Name;
            set
            {
                Data.Name = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public NodeModel Parent { get; }

        public List<NodeModel> Children { get; }

        public List<ColumnModel> Columns { get; }

        public IEnumerable<RelationshipData> Relationships => Data.Relationships;

        /// <summary>
        /// The data source among those stored in the step, or among those the task offers now.
        /// </summary>
        public DataSourceData DataSource =>
            Data.DataSourceId == null ? null :
            (Tool.DataSources ?? new List<DataSourceData>()).Concat(Tool.CurrentDataSources ?? new List<DataSourceData>())
                .FirstOrDefault(e => e.Id == Data.DataSourceId);

        public DataTableData DataTable => DataSource?.Tables.FirstOrDefault(e => e.Id == Data.DataTable);

        /// <summary>The names of the columns of the table the node reads.</summary>
        public IReadOnlyCollection<string> DataSourceColumns =>
            (DataTable?.Columns.Select(e => e.Name) ?? Enumerable.Empty<string>()).ToArray();

        /// <summary>
        /// A new node, not yet in the structure, that reads the given table with all its columns
        /// as fields.
        /// </summary>
        public NodeModel CreateChild(DataSourceData dataSource, DataTableData table, string name)
        {
            var data = new NodeData
            {
                Id = NewNodeId(),
                Name = name,
                DataSourceId = dataSource.Id,
                DataTable = table?.Id,
            };
            var child = new NodeModel(Tool, this, data) { pendingDataSource = dataSource };
            child.ResetColumns((table?.Columns ?? new List<DataColumnData>()).Select(e => e.Name));
            return child;
        }

        private DataSourceData pendingDataSource;

        public void AddChild(NodeModel child)
        {
            if (child.pendingDataSource != null && Tool.DataSources.All(e => e.Id != child.pendingDataSource.Id))
            {
                Tool.DataSources.Add(child.pendingDataSource);
            }
            child.pendingDataSource = null;
            Data.Children.Add(child.Data);
            Children.Add(child);
            Config?.OnNodeAdded(child);
            ChildAdded?.Invoke(this, child);
        }

        public void Remove()
        {
            if (Parent == null) return;
            var config = Config;
            Parent.Data.Children.Remove(Data);
            Parent.Children.Remove(this);
            Parent.ChildRemoved?.Invoke(Parent, this);
            config?.OnNodeRemoved(this);
        }

        /// <summary>The node shows exactly these columns of its table, each as a field.</summary>
        public void ResetColumns(IEnumerable<string> columns)
        {
            Data.Columns.Clear();
            Data.Fields.Clear();
            Columns.Clear();
            foreach (var column in columns)
            {
                AddColumn(column, column, AggregationMode.None);
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void AddColumn(string name, string column, AggregationMode aggregation)
        {
            var data = new NodeColumnData { Name = name, Column = column, Aggregation = aggregation };
            Data.Columns.Add(data);
            Data.Fields.Add(new FieldData { Name = name, Kind = FieldKind.Local, Value = name });
            Columns.Add(new ColumnModel(this, data));
        }

        /// <summary>A node on the same table and source, with the key columns as relationships.</summary>
        private NodeModel Derive(string name, IEnumerable<string> keys)
        {
            var child = CreateChild(DataSource, DataTable, name);
            child.Data.DataTable = Data.DataTable;
            child.Data.DataSourceId = Data.DataSourceId;
            foreach (var key in keys ?? Enumerable.Empty<string>())
            {
                child.Data.Relationships.Add(new RelationshipData { ParentColumn = key, ChildColumn = key });
            }
            return child;
        }

        private static string SumName(string column) => column + "Total";

        /// <summary>
        /// One row per distinct key: the node keeps the key columns and groups by them; a child
        /// lists the rows of each group.
        /// </summary>
        public void Group(IEnumerable<string> keys)
        {
            var keyList = keys.ToList();
            var details = Derive(Name + " Details", keyList);
            details.ResetColumns(Columns.Select(e => e.Data.Column).ToList());
            Data.GroupColumns = keyList;
            ResetColumns(keyList);
            AddChild(details);
        }

        /// <summary>
        /// A child node with one row per key holding the sum of the data column for that key.
        /// </summary>
        public void Subtotals(string dataColumn, IEnumerable<string> keys)
        {
            var keyList = keys.ToList();
            var subtotals = Derive(Name + " Subtotals", null);
            subtotals.Data.GroupColumns = keyList;
            subtotals.ResetColumns(keyList);
            subtotals.AddColumn(SumName(dataColumn), dataColumn, AggregationMode.Sum);
            AddChild(subtotals);
        }

        /// <summary>
        /// The node becomes one row with the sum of the data column; a child lists the rows.
        /// </summary>
        public void GrandTotal(string dataColumn)
        {
            var details = Derive(Name + " Details", null);
            details.ResetColumns(Columns.Select(e => e.Data.Column).ToList());
            Data.GroupColumns = new List<string>();
            ResetColumns(Enumerable.Empty<string>());
            AddColumn(SumName(dataColumn), dataColumn, AggregationMode.Sum);
            AddChild(details);
        }

        /// <summary>
        /// One table of the rows with a subtotal row after each key and a grand total at the end:
        /// the node groups by the keys; its children are the rows and the subtotal of each key
        /// (related by the keys) and the grand total (not related).
        /// </summary>
        public void Flat(string dataColumn, IEnumerable<string> keys)
        {
            var keyList = keys.ToList();
            var columns = Columns.Select(e => e.Data.Column).ToList();
            var details = Derive(Name + " Details", keyList);
            details.ResetColumns(columns);
            var subtotal = Derive(Name + " Subtotal", keyList);
            subtotal.Data.GroupColumns = keyList;
            subtotal.ResetColumns(keyList);
            subtotal.AddColumn(SumName(dataColumn), dataColumn, AggregationMode.Sum);
            var total = Derive(Name + " Total", null);
            total.ResetColumns(Enumerable.Empty<string>());
            total.AddColumn(SumName(dataColumn), dataColumn, AggregationMode.Sum);
            Data.GroupColumns = keyList;
            ResetColumns(keyList);
            AddChild(details);
            AddChild(subtotal);
            AddChild(total);
        }

        private readonly HashSet<string> reservedIds = new HashSet<string>();

        /// <summary>
        /// An id no node of the structure has, nor any node created but not yet added.
        /// </summary>
        private string NewNodeId()
        {
            var root = this;
            while (root.Parent != null) root = root.Parent;
            var ids = new HashSet<string>(MinoFen.Algorithm.Flatten(root, e => e.Children).Select(e => e.Id));
            ids.UnionWith(root.reservedIds);
            var i = 1;
            while (ids.Contains("node" + i)) i++;
            root.reservedIds.Add("node" + i);
            return "node" + i;
        }
    }

    public class ColumnModel
    {
        public readonly NodeColumnData Data;

        public ColumnModel(NodeModel node, NodeColumnData data)
        {
            Node = node;
            Data = data;
        }

        public NodeModel Node { get; }

        public string Name => Data.Name;

        public AggregationMode Aggregation => Data.Aggregation;

        /// <summary>
        /// The node's field that shows this column: a local field whose value is the column name.
        /// </summary>
        public FieldData Field =>
            Node.Data.Fields.FirstOrDefault(e => e.Kind == FieldKind.Local && e.Value == Data.Name)
            ?? new FieldData { Name = Data.Name, Kind = FieldKind.Local, Value = Data.Name };
    }
}
