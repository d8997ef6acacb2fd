using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace DrasaFen
{
    /// <summary>
    /// Design-time view of one node of the template structure: its stored data with the data
    /// source and table it reads, its child nodes and its output columns.
    /// </summary>
    public class NodeModel
    {
        public readonly NodeData Data;
        public readonly ToolData Tool;

        public NodeModel(ToolData tool, NodeModel parent, NodeData data)
        {
            Tool = tool;
            Parent = parent;
            Data = data;
            Children = data.Children.Select(e => new NodeModel(tool, this, e)).ToList();
            Columns = data.Columns.Select(e => new ColumnModel(this, e)).ToList();
        }

        public string Id => Data.Id;

        public string Name
        {
            get => Data.Name;
            set => Data.Name = value;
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
