/*
 * Holds one open SQLite connection in which record data is copied into numbered tables whose
 * columns are all TEXT. Every value is encoded to a string by ToSqliteValue and decoded by
 * FromSqliteValue, using a column type taken from its first non-null value. Create makes an empty
 * table plus a prepared INSERT and hands both to a SqliteWriter, while AddRecordset fills a table
 * from an IRecordset inside one transaction and returns a SqliteRecordset that queries the same
 * connection. The static constructor loads the native SQLite library before any connection opens,
 * and tableCount and indexCount keep table and index names unique within this connection.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace ZennoRen
{
    public class SqliteDataSource : IDisposable
    {
        private Microsoft.Data.Sqlite.SqliteConnection conn;
        /// <summary>
        /// Incremented before use, so tables are named t1, t2, and so on.
        /// </summary>
        private int tableCount;
        /// <summary>
        /// Shared with SqliteRecordset.CreateIndex, which appends it to idx to name indexes;
        /// internal so that class can advance it.
        /// </summary>
        internal int indexCount;

        static SqliteDataSource() {
            // Runs once before the first instance is built, so the native library is loaded and
            // the provider set before the connection below opens.
            ZennoRenBatteries.Init();
        }

        public SqliteDataSource()
        {
            string connectionString = new SqliteConnectionStringBuilder
            {
                DataSource = string.Empty,
                Cache = SqliteCacheMode.Shared,
            }.ToString();

            // The connection stays open for the life of this object and is shared by every writer
            // and recordset it produces.
            conn = new SqliteConnection(connectionString);
            conn.Open();
        }

        /// <summary>
        /// Turns a value into the string stored in a TEXT column, choosing the format by type so
        /// FromSqliteValue can parse it back; null in gives null out for every type.
        /// </summary>
        private static object InternalToSqliteValue(object value, Type type)
        {
            if (type == typeof(byte[]))
            {
                if (value == null)
                {
                    return null;
                }
                else
                {
                    // Binary data is stored as Base64 text, e.g. the bytes 1, 2, 3 become "AQID".
                    return Convert.ToBase64String((byte[])value);
                }
            }
            else if (type == typeof(Guid))
            {
                if (value == null)
                {
                    return null;
                }
                else
                {
                    // Format N gives the 32 hex digits without hyphens or braces, matching
                    // ParseExact with N when the value is read back.
                    return ((Guid)value).ToString("N");
                }
            }
            else if (type == typeof(TimeSpan))
            {
                if (value == null)
                {
                    return null;
                }
                else
                {
                    // The invariant constant format keeps days and fractions, e.g. 1 day 2:03:04.5
                    // becomes "1.02:03:04.5000000".
                    return ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // A null or unlisted type also lands here, and the value goes through
                // Convert.ToString.
                if (value == null)
                {
                    return null;
                }
                else
                {
                    // Uses the invariant culture, so decimals use a dot separator; DateTime keeps
                    // its fractional seconds and kind via the round-trip format.
                    return value is DateTime dt
                        ? dt.ToString("o", CultureInfo.InvariantCulture)
                        : Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Entry point used for parameter values: DBNull is treated like null, and a null result is
        /// returned as DBNull.Value, so the caller gets either an encoded string or DBNull.Value.
        /// </summary>
        public static object ToSqliteValue(object value, Type type)
        {
            if (value == DBNull.Value)
            {
                value = null;
            }

            object sqliteValue = InternalToSqliteValue(value, type);

            if (sqliteValue == null)
            {
                sqliteValue = DBNull.Value;
            }

            return sqliteValue;
        }

        /// <summary>
        /// Reverses InternalToSqliteValue; non-null values are cast to string because every table
        /// column is TEXT. A column whose type was never recorded holds only nulls, and those
        /// return here before any type is needed.
        /// </summary>
        private static object InternalFromSqliteValue(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }

            if (type == typeof(byte[]))
            {
                if (value == null)
                {
                    return null;
                }
                else
                {
                    return Convert.FromBase64String((string)value);
                }
            }
            else if (type == typeof(Guid))
            {
                return Guid.ParseExact((string)value, "N");
            }
            else if (type == typeof(TimeSpan))
            {
                return TimeSpan.ParseExact((string)value, "c", CultureInfo.InvariantCulture);
            }
            else
            {
                // DateTime parses with RoundtripKind so the kind written by the o format is
                // restored; other types, such as int or decimal, go through ChangeType, e.g. "42"
                // with int gives 42.
                return type == typeof(DateTime)
                    ? DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
        }

        public static object FromSqliteValue(object value, Type type)
        {
            if (value == DBNull.Value)
            {
                value = null;
            }

            return InternalFromSqliteValue(value, type);
        }
        
        /// <summary>
        /// Creates an empty table with one TEXT column per distinct name and returns a SqliteWriter
        /// holding a prepared INSERT for it. Column aliases are c plus the position in the distinct
        /// list, so names a, b, a give columns c0 and c1, and only the aliases appear in the SQL.
        /// </summary>
        public SqliteWriter Create(IEnumerable<string> names)
        {
            // Zip stops at the shorter sequence, so counting the original names, duplicates
            // included, never adds extra entries.
            var queries = names
                .Distinct()
                .Zip(Enumerable.Range(0, names.Count()), (name, position) => new { Index = position, Name = name })
                .Select(e => new { e.Index, Alias = "c" + e.Index, e.Name })
                .ToArray();
            string tableAlias = "t" + ++tableCount;

            {
                string columnList = string.Join(", ", queries.Select(e => e.Alias + " TEXT"));
                string sql = "CREATE TABLE " + tableAlias + " (" + columnList + ")";
                using var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            {
                // Not disposed here: ownership passes to the SqliteWriter, which disposes it.
                var insertCmd = conn.CreateCommand();
                string paramList = string.Join(", ", queries.Select(e => "$" + e.Alias));
                string sql = "INSERT INTO " + tableAlias + " VALUES (" + paramList + ");";
                insertCmd.CommandText = sql;
                // Each item keeps its own parameter, so SqliteWriter.Write can set values without
                // looking parameters up by name.
                var items = queries
                    .Select(e =>
                        {
                            var param = insertCmd.CreateParameter();
                            param.ParameterName = "$" + e.Alias;
                            return new SqliteItem
                            {
                                Index = e.Index,
                                Alias = e.Alias,
                                Name = e.Name,
                                Param = param,
                            };
                        })
                    .ToArray();
                foreach (var item in items)
                {
                    insertCmd.Parameters.Add(item.Param);
                }

                return new SqliteWriter(this, tableAlias, insertCmd, items);
            }
        }

        /// <summary>
        /// Copies the named columns of rs into a new TEXT table and returns a SqliteRecordset over
        /// it. Aliases keep the source column position, while ColumnData.Index is the position in
        /// the new table: for rs columns a, b, c and names b, a the table is (c1, c0), giving b
        /// Index 0 alias c1 and a Index 1 alias c0.
        /// </summary>
        public SqliteRecordset AddRecordset(RALVANO.StrongTypes.IRecordset rs, IEnumerable<string> names)
        {
            // Maps each column name to its position in rs; a name repeated in rs.Columns makes
            // ToDictionary throw, and a requested name missing from rs throws KeyNotFoundException
            // at the lookup below.
            var nameToItem = rs
                .Columns
                .Zip(Enumerable.Range(0, rs.Columns.Count), (column, position) => new { Index = position, Column = column })
                .ToDictionary(e => e.Column.Name, e => e);
            var queries = names
                .Distinct()
                .Select(e => nameToItem[e])
                .Select(e => new { e.Index, Name = "c" + e.Index, e.Column })
                .ToArray();
            string tableAlias = "t" + ++tableCount;
            // Table creation and every insert run in one transaction, committed once after the
            // last row.
            using var transaction = conn.BeginTransaction();

            {
                string columnList = string.Join(", ", queries.Select(e => e.Name + " TEXT"));
                string sql = "CREATE TABLE " + tableAlias + " (" + columnList + ")";
                using var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }


            // One detector per source column, indexed by source position; only the selected
            // columns are fed values.
            DataTypeValue[] types = new DataTypeValue[rs.Columns.Count];
            for (int i = 0; i < rs.Columns.Count; i++)
            {
                types[i] = new DataTypeValue();
            }

            bool empty;
            // MoveFirst signals an empty recordset by throwing EndOfRecordsetException; the table
            // is still created and returned empty.
            try
            {
                rs.MoveFirst();
                empty = false;
            }
            catch (RALVANO.StrongTypes.EndOfRecordsetException)
            {
                empty = true;
            }

            if (!empty)
            {
                using var cmd = conn.CreateCommand();
                string paramList = string.Join(", ", queries.Select(e => "$" + e.Name));
                string sql = "INSERT INTO " + tableAlias + " VALUES (" + paramList + ");";
                cmd.CommandText = sql;
                var items = queries
                   .Select(e =>
                   {
                       var param = cmd.CreateParameter();
                       param.ParameterName = "$" + e.Name;
                       return new
                       {
                           Param = param,
                           Index = e.Index,
                       };
                   })
                   .ToArray();
                foreach (var item in items)
                {
                    cmd.Parameters.Add(item.Param);
                }

                while (true)
                {
                    foreach (var item in items) 
                    { 
                        var col = rs.Columns[item.Index];
                        var typeValue = types[item.Index];
                        // The type is recorded from this same value before encoding, so a non-null
                        // value is encoded with a known type.
                        typeValue.OnValue(col.Value);
                        object value = ToSqliteValue(col.Value, typeValue.Value);
                        item.Param.Value = value;
                    }
                    cmd.ExecuteNonQuery();

                    try
                    {
                        // MoveNext also reports the end by throwing, which ends the copy loop.
                        rs.MoveNext();
                    }
                    catch (RALVANO.StrongTypes.EndOfRecordsetException)
                    {
                        break;
                    }
                }
            }

            transaction.Commit();

            // index counts positions in queries order, which is the column order of the CREATE
            // TABLE, so SELECT * returns each column at its Index.
            int index = 0;
            var columns = queries
                .Select(e => 
                    {
                        var data = new ColumnData();
                        data.Index = index;
                        data.Alias = e.Name;
                        data.Name = e.Column.Name;
                        // Stays null for a column whose values were all null or DBNull, and for
                        // every column of an empty recordset.
                        data.Type = types[e.Index].Value;
                        index++;
                        return data;
                    })
                .ToArray();

            return new SqliteRecordset(this, conn, tableAlias, columns);
        }

        private bool disposedValue;

        /// <summary>
        /// Disposes the connection only once; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    this.conn?.Dispose();
                    this.conn = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
