/*
 * Wraps a node with what it needs at run time: column types, projection, grouping and aggregation
 * derived from its data table, plus its fields and runtime children. Query fetches the node's
 * table rows, filtered by the parent row's relationship values and ordered by the group columns,
 * then groups, projects and aggregates them. Table is null until the runtime model calls
 * SetDataSource, so querying must come after that.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelvitoData;
using ZennoRen;

namespace DalraRa
{
  public class ColumnModel
  {
    public DataColumnData Data;
    public Type Type;
  }

  public class RuntimeNodeModel
  {
    public readonly RuntimeModel Owner;
    public readonly NodeModel Model;
    public readonly IEnumerable<FieldModel> Fields;
    public IDataTable Table { get; private set; }
    public readonly DataSourceModel DataSource;
    public readonly DataTableData TableData;
    public readonly IReadOnlyDictionary<string, ColumnModel> Columns;
    readonly IEnumerable<AggregationColumn> aggregation;
    readonly IReadOnlyDictionary<string, string> projection;
    readonly IEnumerable<string> group;

    public RuntimeNodeModel(RuntimeModel owner, NodeModel model)
    {
      this.Owner = owner;
      this.Model = model;

      if (Model.HasDataSource)
      {
        DataSource = owner.Model.GetDataSource(Model.Data.DataSourceId);
        TableData = DataSource.Data.Tables.First(e => e.Id == Model.Data.DataTable);
        Columns = TableData.Columns.ToDictionary(
          e => e.Name,
          e => new ColumnModel
          {
            Data = e,
            Type = System.Type.GetType(e.Type),
          });
        aggregation = Model.Data.Columns
          .Select(e => new AggregationColumn(e.Name, Columns[e.Column].Type, e.Aggregation))
          .ToArray();
        group = Model.Data.GroupColumns;

        // With no group columns but at least one aggregated column, group becomes null instead of
        // empty, and Query passes that null to RowsExtensions.Group.
        if (!group.Any())
        {
          if (aggregation.Any(e => e.Mode != AggregationMode.None))
          {
            group = null;
          }
        }

        // Maps each output name to its source column, and duplicate output names make ToDictionary
        // throw.
        projection = Model.Data.Columns.ToDictionary(e => e.Name, e => e.Column);
      }

      this.Fields = Model.Data.Fields.Select(e => new FieldModel(e)).ToArray();
      this.Children = model.Children.Select(e => new RuntimeNodeModel(owner, e)).ToArray();
    }

    class Column : IDataColumn
    {
      public string Name	{ get; set; }
    }

    public System.Collections.Generic.IEnumerable<RuntimeNodeModel> Children { get; }

    public IEnumerator<IDataRow> Query(IDataRow parent)
    {
      // Table must also implement IQueryableDataRows, or this cast throws InvalidCastException.
      return Query((IQueryableDataRows) Table, parent);
    }

    public IEnumerator<IDataRow> Query(IEnumerator<IDataRow> rows)
    {
      return RowsExtensions.Group(rows, group)
        .Project(this.projection)
        .Aggregate(this.aggregation);
    }

    public IEnumerator<IDataRow> Query(IQueryableDataRows table, IDataRow parent)
    {
      // A null parent means no filter. Otherwise each relationship pairs a child column with the
      // parent's value. For example, ParentColumn Id with ChildColumn OrderId and a parent Id of 7
      // gives the condition OrderId equals 7.
      var conditions = parent == null
        ? Enumerable.Empty<ColumnCondition>()
        : Model.Data.Relationships.Select(e => new ColumnCondition
        {
          Column = e.ChildColumn,
          Value = parent[e.ParentColumn],
        });
      // Each order column carries the tool's GroupByStringCompatibility flag as Literal.
      var order = Model.Data.GroupColumns.Select(e => new OrderColumn
      {
        Column = e,
        Literal = Owner.Model.Tool.GroupByStringCompatibility
      });

      var rows = table.Query(conditions, order);

      return Query(rows.GetEnumerator());
    }

    public RuntimeNodeModel GetChild(string id)
    {
      try
      {
        return Children.First(e => e.Model.Data.Id == id);
      }
      catch (Exception ex)
      {
        // The message lists every child id so a mismatched id is easy to spot.
        throw new Exception("Failed to find child node: " + id + ", got: " + string.Join(", ", Children.Select(e => e.Model.Data.Id)), ex);
      }
    }

    internal void SetDataSource(IDataSource dataSource)
    {
      this.Table = dataSource.GetTable(this.Model.Data.DataTable);
    }
  }
}
