/*
 * Wraps a stored data source and its tables and columns in model objects for the designer, and
 * links the tables into a hierarchy. Each table's Id is treated as a path, and a table becomes the
 * child of the nearest other table whose Id is a prefix of its own followed by "/". Each link is a
 * single relationship object shared by the parent's and the child's lists.
 */
using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace DrasaFen
{
    /// <summary>
    /// Design-time view of a data source the task offers: its tables, their columns and how the
    /// tables nest (an XML table whose path lies under another's is its child).
    /// </summary>
    public class DataSourceModel
    {
        public DataSourceModel(DataSourceData data)
        {
            Data = data;
            // A source with no Name is shown by its Id.
            Name = data.Name ?? data.Id;
            // Name is set first because each table falls back to the source's name. All tables
            // must exist before the loop below, since any of them can be a parent.
            Tables = data.Tables.Select(e => new DataTableModel(this, e)).ToList();
            foreach (var child in Tables)
            {
                // The nearest enclosing path is the parent, e.g. /a/b/c under /a/b rather than /a.
                var parent = Tables
                    .Where(e => e != child && e.Data.Id != null && child.Data.Id != null && child.Data.Id.StartsWith(e.Data.Id + "/"))
                    .OrderByDescending(e => e.Data.Id.Length)
                    .FirstOrDefault();
                // A table whose Id is null, or that no other path encloses, stays a root with no
                // parent relationship. The "/" suffix keeps /ab from being taken as lying under
                // /a.
                if (parent != null)
                {
                    var relationship = new DataRelationshipModel { ParentTable = parent, ChildTable = child };
                    parent.ChildRelationships.Add(relationship);
                    child.ParentRelationships.Add(relationship);
                }
            }
        }

        public DataSourceData Data { get; }
        public string Name { get; }
        public List<DataTableModel> Tables { get; }
    }

    public class DataTableModel
    {
        public DataTableModel(DataSourceModel source, DataTableData data)
        {
            Source = source;
            Data = data;
            // A table with neither Name nor Id is shown under its source's name. A recordset
            // table, for example, has a null Id.
            Name = data.Name ?? data.Id ?? source.Name;
            Columns = data.Columns.Select(e => new DataColumnModel(e)).ToList();
        }

        public DataSourceModel Source { get; }
        public DataTableData Data { get; }
        public string Name { get; }
        public List<DataColumnModel> Columns { get; }
        public List<DataRelationshipModel> ChildRelationships { get; } = new List<DataRelationshipModel>();
        public List<DataRelationshipModel> ParentRelationships { get; } = new List<DataRelationshipModel>();
    }

    public class DataRelationshipModel
    {
        public DataTableModel ParentTable;
        public DataTableModel ChildTable;
    }

    public class DataColumnModel
    {
        public DataColumnModel(DataColumnData data)
        {
            Data = data;
        }

        public DataColumnData Data { get; }
        public string Name => Data.Name;
        public RALVANO.StrongTypes.ColumnDataType ColumnDataType => Data.ColumnDataType;
        public int Size => Data.Size;
    }
}
