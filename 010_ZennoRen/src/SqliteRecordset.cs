/*
 * Reads rows back from one table made by SqliteDataSource, addressing columns by their original
 * names while the SQL uses the c aliases held in ColumnData. Enumerating the recordset or a
 * RowsQuery builds a SELECT command and hands it to RowsEnumerator, which executes it at once.
 * Each step turns the current reader row into a Row that decodes its values with FromSqliteValue,
 * using each column's recorded type. RowsQuery adds equality filters and sort order, and
 * CreateIndex adds indexes on the same connection, numbered through the data source's shared
 * counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelvitoData;
using Microsoft.Data.Sqlite;

namespace ZennoRen
{
    public class SqliteRecordset : IEnumerable<IDataRow>, IQueryableDataRows, IIndexableDataRows
    {
        private readonly SqliteDataSource ds;
        private readonly SqliteConnection conn;
        private readonly string id;
        private readonly Dictionary<string, ColumnData> columns;

        public SqliteRecordset(SqliteDataSource ds, SqliteConnection conn, string id, IReadOnlyList<ColumnData> columns)
        {
            this.ds = ds;
            this.conn = conn;
            this.id = id;
            // Keyed by original name; a repeated name makes ToDictionary throw.
            this.columns = columns.ToDictionary(e => e.Name, e => e);
        }

        public IEnumerator<IDataRow> GetEnumerator()
        {
            // The command is owned by the RowsEnumerator, which disposes it.
            var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT * FROM " + id + ";";
            return new RowsEnumerator(this, cmd);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public System.Collections.Generic.IEnumerable<IDataRow> Query(System.Collections.Generic.IEnumerable<ColumnCondition> conditions, System.Collections.Generic.IEnumerable<OrderColumn> order)
        {
            // With no filters and no order, the plain table scan is returned instead of a query
            // object.
            if (!conditions.Any() && !order.Any())
            {
                return this;
            }
            return new RowsQuery(this, conditions, order);
        }

        /// <summary>
        /// Holds conditions and order unevaluated; the SQL is built again each time it is
        /// enumerated.
        /// </summary>
        public class RowsQuery : IEnumerable<IDataRow>
        {
            private readonly SqliteRecordset rs;
            private readonly System.Collections.Generic.IEnumerable<ColumnCondition> conditions;
            private readonly System.Collections.Generic.IEnumerable<OrderColumn> order;

            public RowsQuery(SqliteRecordset rs, System.Collections.Generic.IEnumerable<ColumnCondition> conditions, System.Collections.Generic.IEnumerable<OrderColumn> order)
            {
                this.rs = rs;
                this.conditions = conditions;
                this.order = order;
            }

            public IEnumerator<IDataRow> GetEnumerator()
            {
                var cmd = rs.conn.CreateCommand();
                try
                {
                    // Each condition value is encoded the same way stored values were, using the
                    // column's recorded type, so equality on the TEXT column matches; e.g. a Guid
                    // condition becomes its 32-digit N string. Unknown column names throw
                    // KeyNotFoundException here.
                    var ps = conditions
                        .Select(e =>
                        {
                            var column = rs.columns[e.Column];
                            var param = cmd.CreateParameter();
                            param.ParameterName = "$" + column.Alias;
                            object value = SqliteDataSource.ToSqliteValue(e.Value, column.Type);
                            param.Value = value;
                            cmd.Parameters.Add(param);
                            return new
                            {
                                ColumnAlias = column.Alias,
                                Alias = param.ParameterName,
                            };
                        })
                        .ToArray();

                    string sql = "SELECT * FROM " + rs.id;
                    if (ps.Any())
                    {
                        // Conditions combine with AND, e.g. filters on the columns aliased c0 and
                        // c2 give WHERE c0 = $c0 AND c2 = $c2.
                        sql += " WHERE " + string.Join(" AND ", ps.Select(e => e.ColumnAlias + " = " + e.Alias));
                    }
                    if (order.Any())
                    {
                        sql += " ORDER BY " + string.Join(", ", order.Select(e => MakeOrderByColumnExpr(e)));
                    }
                    sql += ";";
                    cmd.CommandText = sql;
                }
                catch
                {
                    // On failure the command is disposed before rethrowing; on success it passes
                    // to RowsEnumerator.
                    cmd.Dispose();
                    cmd = null;
                    throw;
                }
                return new RowsEnumerator(rs, cmd);
            }


            /// <summary>
            /// Types mapped here to a non-text type are sorted by value through a CAST; any other
            /// type sorts as text.
            /// </summary>
            private static readonly System.Collections.Generic.IReadOnlyDictionary<Type, SqliteDataType> mappings =
                new System.Collections.Generic.Dictionary<Type, SqliteDataType>
                {
                    { typeof(byte[]), SqliteDataType.Blob },
                    { typeof(double), SqliteDataType.Real },
                    { typeof(float), SqliteDataType.Real },
                    { typeof(byte), SqliteDataType.Integer },
                    { typeof(sbyte), SqliteDataType.Integer },
                    { typeof(short), SqliteDataType.Integer },
                    { typeof(ushort), SqliteDataType.Integer },
                    { typeof(int), SqliteDataType.Integer },
                    { typeof(uint), SqliteDataType.Integer },
                    { typeof(long), SqliteDataType.Integer },
                    { typeof(ulong), SqliteDataType.Integer },
                    { typeof(bool), SqliteDataType.Text },
                    { typeof(char), SqliteDataType.Text },
                    { typeof(decimal), SqliteDataType.Numeric },
                };

            /// <summary>
            /// Because every column is TEXT, non-literal ordering casts columns whose type maps to
            /// a non-text storage type: stored 9 and 10 sort as "10", "9" as text, but as 9, 10
            /// under CAST(c0 AS INTEGER). Literal ordering, or a type that maps to Text, sorts the
            /// stored strings.
            /// </summary>
            private string MakeOrderByColumnExpr(OrderColumn e)
            {
                var column = rs.columns[e.Column];
                string columnName = column.Alias;
                if (!e.Literal) 
                { 
                    SqliteDataType sqliteDataType = GetSqliteDataType(column);
                    // we don't want to cast a string to an integer instead.
                    if (sqliteDataType != SqliteDataType.Text)
                    {
                        columnName = "CAST(" + columnName + " AS " + sqliteDataType.ToSqliteString() + ")";
                    }
                }
                if (e.Descending)
                {
                    columnName += " DESC";
                }
                return columnName;
            }

            private static SqliteDataType GetSqliteDataType(ColumnData column)
            {
                // A null column Type sorts as text.
                SqliteDataType value;
                if (column.Type == null || !mappings.TryGetValue(column.Type, out value))
                {
                    value = SqliteDataType.Text;
                }
                return value;
            }


            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Runs its command when created and reads one row per MoveNext; once the reader runs out,
        /// eof makes further calls return false without touching the reader.
        /// </summary>
        class RowsEnumerator : IEnumerator<IDataRow>
        {
            private readonly SqliteRecordset owner;
            private SqliteCommand cmd;
            private SqliteDataReader reader;
            private Row current;
            private bool eof;

            public RowsEnumerator(SqliteRecordset owner, SqliteCommand cmd)
            {
                this.owner = owner;
                this.cmd = cmd;

                InitReader();
            }

            private void InitReader()
            {
                reader = cmd.ExecuteReader();
                eof = false;
            }

            public IDataRow Current => this.current;

            object IEnumerator.Current => Current;

            /// <summary>
            /// Closes the reader before disposing the command it came from.
            /// </summary>
            public void Dispose()
            {
                this.reader?.Close();
                this.reader = null;
                this.cmd?.Dispose();
                this.cmd = null;
            }

            public bool MoveNext()
            {
                if (eof)
                {
                    return false;
                }

                bool ok = reader.Read();
                if (!ok)
                {
                    this.current = null;
                    this.eof = true;
                    return false;
                }
                else
                {
                    // Row copies all values now, because the reader moves on at the next Read.
                    this.current = new Row(this);
                    return true;
                }
            }

            /// <summary>
            /// Closes the current reader and executes the same command again, so enumeration
            /// restarts from the first row.
            /// </summary>
            public void Reset()
            {
                this.reader?.Close();
                this.reader = null;
                this.InitReader();
            }

            class Row : IDataRow
            {
                private readonly RowsEnumerator e;
                private readonly object[] values;

                public Row(RowsEnumerator e)
                {
                    // Each column is read at its Index, its ordinal in the SELECT * result, and
                    // decoded with its recorded type.
                    this.values = e.owner.columns
                        .Select(column =>
                            {
                                var c = column.Value;
                                object value = e.reader.GetValue(c.Index);
                                return SqliteDataSource.FromSqliteValue(value, c.Type);
                            })
                        .ToArray();

                    this.e = e;
                }

                public object this[string column]
                {
                    get
                    {
                        // Lookup uses the original column names, not the c aliases; an unknown
                        // name throws.
                        if (!this.e.owner.columns.TryGetValue(column, out var c))
                        {
                            throw new Exception("Column not found: " + column);
                        }
                        int i = c.Index;
                        return values[i];
                    }
                }
            }
        }

        /// <summary>
        /// Creates an index over the given columns in the given order; an empty list does nothing.
        /// The name comes from the data source's indexCount, e.g. the first index on a connection
        /// is idx0, so names stay unique across every recordset sharing it.
        /// </summary>
        public void CreateIndex(IEnumerable<string> columns)
        {
            if (!columns.Any())
            {
                return;
            }
            // Unknown column names throw KeyNotFoundException when string.Join enumerates this.
            var aliases = columns
                .Select(e => this.columns[e].Alias);
            string names = string.Join(", ", aliases);
            string sql = string.Format("CREATE INDEX idx{0} ON {1} ({2});", ds.indexCount++, id, names);
            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }
    }
}
