/*
 * Builds the runtime view of a tool model: a tree of runtime nodes, the generator node, and a map
 * from each data source id to the nodes that read from it. SetDataSource is then called once per
 * source with the live value. It wraps a recordset or an XML payload into a data source and hands
 * that to every node bound to the id. A recordset is copied into an SQLite cache with indexes when
 * it will be queried repeatedly or selectively, and otherwise it is read through directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using MelvitoData;
using DrasaFen;
using MinoFen;
using ZennoRen;
using RALVANO.StrongTypes;
using System.Xml;

namespace DalraRa
{
  public class DataSourceModel
  {
    public DataSourceData Data;
    public DataSourceSettingsData Settings;
  }

  public class RuntimeModel
  {

    public readonly ToolModel Model;
    public Func<string, object> ResolveDelegate;
    public Action<Exception> LoggerDelegate;
    readonly SqliteDataSource cache = new SqliteDataSource();
    public readonly RuntimeNodeModel Root;
    public readonly RuntimeNodeModel Generator;
    public readonly IEnumerable<RuntimeNodeModel> Nodes;
    readonly IReadOnlyDictionary<string, DataSourceInfo> dataSourceInfos;

    class DataSourceInfo
    {
      public DataSourceModel DataSource;
      public IEnumerable<RuntimeNodeModel> Nodes;
    }

    public RuntimeModel(ToolModel model)
    {
      Model = model;
      if (model.Root != null)
      {
        Root = new RuntimeNodeModel(this, model.Root);
      }
      Nodes = Algorithm.Flatten(Root, e => e.Children)
        .ToArray();
      // Generator stays null when the tool has no generator node or no node in the tree carries
      // its id.
      Generator = Nodes.FirstOrDefault(e => e.Model.Data.Id == model.Tool.GetGeneratorNode()?.Id);
      // Grouping by source id lets one SetDataSource call serve every node that shares that
      // source.
      dataSourceInfos = Nodes
        .Where(e => e.Model.HasDataSource)
        .GroupBy(e => e.Model.Data.DataSourceId)
        .ToDictionary(
          e => e.Key,
          e => new DataSourceInfo
          {
            DataSource = model.GetDataSource(e.Key),
            Nodes = e.ToArray().AsEnumerable()
          }
        );
    }

    public RuntimeNodeModel GetNode(string id)
    {
      // First throws when no node has the given id.
      return Nodes.First(e => e.Model.Data.Id == id);
    }

    bool NeedsCache(DataSourceInfo info)
    {
      // Without a generator node nothing is cached, whatever the node layout.
      if (Generator == null)
      {
        return false;
      }
      // Several nodes read the same source, so it will be queried more than once.
      if (info.Nodes.Count() > 1)
      {
        return true;
      }
      if (info.Nodes.Any(e => e.Model.Data.GroupColumns.Any()))
      {
        return true;
      }
      if (info.Nodes.Any(e => e.Model.Data.Relationships.Any()))
      {
        return true;
      }
      return false;
    }

    public void SetDataSource(string dataSource, object value)
    {
      DataSourceInfo info;
      if (!dataSourceInfos.TryGetValue(dataSource, out info))
      {
        throw new Exception("Unexpected data source: " + dataSource);
      }
      IDataSource melvitoDataSource;
      switch (info.DataSource.Data.Kind)
      {
      case DataSourceKind.Recordset:
        {
          var recordset = (IRecordset) value;
          IQueryableDataRows rows;
          if (NeedsCache(info))
          {
            var sqliteRecordset = cache.AddRecordset(
              recordset,
              recordset.Columns.Select(e => e.Name).Distinct()
            );
            // Each node gets an index over its relationship child columns, which are the columns
            // that Query filters on.
            foreach (var index in info.Nodes.Select(e => e.Model.Index))
            {
              sqliteRecordset.CreateIndex(index);
            }
            rows = sqliteRecordset;
          }
          else
          {
            rows = new SelectAllRecordsetRows(recordset);
          }
          melvitoDataSource = new RecordsetDataSource(new RecordsetDataTable(
            rows,
            recordset.Columns.Select(e =>
            {
              var column = e;
              // Column settings come from the settings table whose Id is null, matched by column
              // name. A missing level anywhere yields null, and that null is passed on.
              var col = info.DataSource.Settings?.Tables?.FirstOrDefault(e2 => e2.Id == null)?.Columns?.FirstOrDefault(e2 => e2.Name == e.Name);
              return new RecordsetDataTableColumn(column, col);
            }).ToArray()
          ));
        }
        break;
      case DataSourceKind.Xml:
        {
          // The XML text is the first element of the array returned by the "XML Data" dispatch
          // call on the custom data object.
          var str = (string) ((object[]) ((ICustomData) value).DispatchCall("XML Data", null))[0];
          XDocument xml;
          using (var reader = new StringReader(str))
          {
            xml = XDocument.Load(reader);
          }
          melvitoDataSource = new XmlDataSource(xml);
        }
        break;
      default:
        throw new ArgumentOutOfRangeException("Kind");
      }
      // All nodes bound to this source take their tables from the same data source object.
      foreach (var node in info.Nodes)
      {
        node.SetDataSource(melvitoDataSource);
      }
    }
  }
}
