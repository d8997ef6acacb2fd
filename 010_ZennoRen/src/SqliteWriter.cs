/*
 * Describes the columns of a table and streams rows into it. SqliteDataSource.Create supplies a
 * prepared INSERT and one SqliteItem per column; Write fills each item's parameter from a row by
 * column name and runs the insert, and GetRecordset wraps the same table for reading. Each item
 * records its column type from the first non-null value written, so the types GetRecordset passes
 * on come from the writes made before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace ZennoRen
{
    /// <summary>
    /// Index is the column's position in the table, Alias its SQL name and Name its original name.
    /// </summary>
    public class ColumnData
    {
        public int Index;
        public string Name;
        public string Alias;
        public Type Type;
    }

    public class SqliteItem
    {
        public int Index;
        public string Alias;
        public string Name;
        public Microsoft.Data.Sqlite.SqliteParameter Param;
        public readonly DataTypeValue Type = new DataTypeValue();
    }

    public class SqliteWriter : IDisposable
    {
        private Microsoft.Data.Sqlite.SqliteCommand cmd;
        private readonly string id;
        private readonly SqliteItem[] items;
        private readonly SqliteDataSource ds;

        public SqliteWriter(SqliteDataSource ds, string id, Microsoft.Data.Sqlite.SqliteCommand cmd, IEnumerable<SqliteItem> items)
        {
            this.ds = ds;
            this.id = id;
            this.cmd = cmd;
            this.items = items.ToArray();
        }

        /// <summary>
        /// The recordset shares the writer's connection and captures each item's type as it stands
        /// at this call.
        /// </summary>
        public SqliteRecordset GetRecordset()
        {
            var cols = items
                .Select(e => new ColumnData { Alias = e.Alias, Name = e.Name, Index = e.Index, Type = e.Type.Value })
                .ToArray();

            return new SqliteRecordset(ds, cmd.Connection, id, cols);
        }

        public void Dispose()
        {
            cmd?.Dispose();
            cmd = null;
        }

        public void Write(IDataRow row)
        {
            foreach (var item in items)
            {
                object value = row[item.Name];
                DataTypeValue typeValue = item.Type;
                // The type is recorded from this same value before it is encoded, so a non-null
                // value is always encoded with a known type.
                typeValue.OnValue(value);
                value = SqliteDataSource.ToSqliteValue(value, typeValue.Value);
                item.Param.Value = value;
            }

            cmd.ExecuteNonQuery();
        }
    }
}
