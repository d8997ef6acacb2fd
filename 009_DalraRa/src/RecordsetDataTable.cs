/*
 * Presents queryable rows as a table whose values are converted per column. Each
 * RecordsetDataTableColumn fixes a target type, taken from its settings or from the source column,
 * and a culture, and ConvertValue turns raw values into that type. RecordsetDataTable hands
 * conditions and order to the inner rows unchanged and wraps the resulting enumerator, so every
 * read of a column goes through that column's conversion. The enumerator hands out one shared
 * CurrentRow whose values follow the inner cursor; Cache copies the raw values so they survive
 * MoveNext.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using MelvitoData;
using MinoFen;
using RALVANO.StrongTypes;

namespace DalraRa
{
    public class RecordsetDataTableColumn
    {
        private readonly IColumn column;
        private readonly CultureInfo culture;
        private readonly DataColumnSettingsData settings;
        private readonly ColumnType type;
        public string Name => column.Name;

        public RecordsetDataTableColumn(IColumn column, DataColumnSettingsData settings)
        {
            this.column = column;
            this.settings = settings;
            // settings?.Culture passes null when there are no settings, so the extension receives
            // null rather than this line throwing.
            this.culture = (settings?.Culture).ReadDataConversionInfo();
            if(settings != null) {
                // An explicit data type overrides the source column's type; Unknown keeps the
                // source type, and any enum value not listed throws.
                switch(settings.DataType) {
                    case DataColumnSettingsDataType.Unknown: this.type = column.DataType; break;
                    case DataColumnSettingsDataType.DateTime: this.type = ColumnType.DateTime; break;
                    case DataColumnSettingsDataType.Decimal: this.type = ColumnType.Decimal; break;
                    case DataColumnSettingsDataType.DoublePrecisionReal: this.type = ColumnType.DoublePrecisionReal; break;
                    case DataColumnSettingsDataType.LongInteger: this.type = ColumnType.LongInteger; break;
                    default: throw new Exception(string.Format("Unsupported data type: {0}", settings.DataType));
                }
            } else {
                this.type = column.DataType;
            }
        }

        public object ConvertValue(object value)
        {
            // Null passes through unconverted, whatever the column type.
            if(value == null)
                return value;

            // Any conversion error falls back to the raw value, so a column can yield mixed types:
            // "abc" in a Decimal column comes back as the string "abc".
            try {
                switch(this.type) {
                    case ColumnType.ByteUnsigned: return cast<byte>();
                    case ColumnType.LongUnsigned: return cast<long>();
                    case ColumnType.Char: return cast<char>();
                    case ColumnType.Currency: return cast<decimal>();
                    // With Decimals = 2, "3.14159" becomes 3.14m; Math.Round defaults to banker's
                    // rounding, so 2.345 becomes 2.34.
                    case ColumnType.Decimal:
                        {
                            var ov = (decimal)cast<decimal>();
                            if(this.settings != null && this.settings.Decimal.Decimals.HasValue)
                                ov = Math.Round(ov, this.settings.Decimal.Decimals.Value);
                            return ov;
                        }
                    case ColumnType.LongInteger: return cast<int>();
                    case ColumnType.SingleInteger: return cast<short>();
                    case ColumnType.SingleReal: return cast<float>();
                    case ColumnType.DoubleReal: return cast<double>();
                    // Same rounding as the Decimal case, driven by Double.Digits instead of
                    // Decimal.Decimals.
                    case ColumnType.DoublePrecisionReal: {
                            var ov = (double)cast<double>();
                            if(this.settings != null && this.settings.Double.Digits.HasValue)
                                ov = Math.Round(ov, this.settings.Double.Digits.Value);
                            return ov;
                        }
                    case ColumnType.DateTime: return cast<DateTime>();
                    // Types not listed return the raw value unchanged.
                    default:
                        return value;
                }
            }
            catch(Exception) {
                // failed to convert - ignore
                return value;
            }

            // Converts with the column's culture as the format provider, so under a culture with a
            // comma decimal separator "1,5" parses as 1.5.
            object cast<T>()
                => Convert.ChangeType(value, typeof(T), this.culture);
        }
    }

    /// <summary>
    /// Both IDataTable and IQueryableDataRows: plain enumeration is a query with no conditions and
    /// no order.
    /// </summary>
    public class RecordsetDataTable : IDataTable, IQueryableDataRows
    {
        /// <summary>
        /// Source rows; filtering and ordering are delegated to them.
        /// </summary>
        private readonly IQueryableDataRows rows;
        private readonly IReadOnlyList<RecordsetDataTableColumn> columns;
        /// <summary>
        /// Name-only columns exposed through Columns, in the same order as columns.
        /// </summary>
        private readonly IDataColumn[] columnsList;
        /// <summary>
        /// Used by the live row; two columns with the same name make the constructor throw
        /// ArgumentException.
        /// </summary>
        private readonly IReadOnlyDictionary<string, RecordsetDataTableColumn> columnsByName;

        public RecordsetDataTable(IQueryableDataRows rows, IReadOnlyList<RecordsetDataTableColumn> columns)
        {
            this.rows = rows;
            this.columns = columns;
            this.columnsList = columns.Select(e => new Column(e.Name)).ToArray();
            this.columnsByName = columns.ToDictionary(e => e.Name, e => e);
        }

        public IReadOnlyList<IDataColumn> Columns => columnsList;

        /// <summary>
        /// Lazy: the inner rows are not queried until the result is enumerated, and each
        /// enumeration queries them again.
        /// </summary>
        public IEnumerable<IDataRow> Query(IEnumerable<ColumnCondition> conditions, IEnumerable<OrderColumn> order)
            => new RecordsetDataTableRowsEnumerable(this, conditions, order);

        public IEnumerator<IDataRow> GetEnumerator()
            => Query(Enumerable.Empty<ColumnCondition>(), Enumerable.Empty<OrderColumn>()).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => GetEnumerator();

        class RecordsetDataTableRowsEnumerable : IEnumerable<IDataRow>
        {
            private readonly RecordsetDataTable table;
            private readonly IEnumerable<ColumnCondition> conditions;
            private readonly IEnumerable<OrderColumn> order;
            public RecordsetDataTableRowsEnumerable(RecordsetDataTable table, IEnumerable<ColumnCondition> conditions, IEnumerable<OrderColumn> order)
            {
                this.table = table;
                this.conditions = conditions;
                this.order = order;
            }

            public IEnumerator<IDataRow> GetEnumerator()
            {
                var rows = table.rows.Query(conditions, order).GetEnumerator();
                return new RecordsetDataTableRowsEnumerator(table, rows);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                => GetEnumerator();

            class RecordsetDataTableRowsEnumerator : IEnumerator<IDataRow>
            {
                private readonly RecordsetDataTable table;
                private readonly IEnumerator<IDataRow> rows;
                private readonly CurrentRow current;

                public RecordsetDataTableRowsEnumerator(RecordsetDataTable table, IEnumerator<IDataRow> rows)
                {
                    this.table = table;
                    this.rows = rows;
                    this.current = new CurrentRow(this);
                }

                /// <summary>
                /// Always the same CurrentRow instance; a caller that must keep a row after
                /// MoveNext has to call Cache on it.
                /// </summary>
                public IDataRow Current
                {
                    get {
                        var row = this.rows.Current; // validate

                        return this.current;
                    }
                }

                object System.Collections.IEnumerator.Current => Current;

                public void Dispose()
                    => rows.Dispose();

                public bool MoveNext()
                    => rows.MoveNext();

                public void Reset()
                    => rows.Reset();

                class CurrentRow : IDataRowWithCache
                {
                    private readonly RecordsetDataTableRowsEnumerator e;
                    private readonly Dictionary<string, int> indexes;

                    public object this[string columnName] {
                        get {
                            // Reads the raw value first, then converts it through the column with
                            // that name; a name not among the table's columns throws
                            // KeyNotFoundException from columnsByName unless the inner read fails
                            // first.
                            var value = e.rows.Current[columnName];
                            return e.table.columnsByName[columnName].ConvertValue(value);
                        }
                    }

                    public CurrentRow(RecordsetDataTableRowsEnumerator e)
                    {
                        this.e = e;
                        // Maps each column name to its position, e.g. columns [Id, Price] give
                        // {Id: 0, Price: 1}; built once per enumerator and shared with every
                        // cached row.
                        this.indexes = e.table.columns.Zip(Enumerable.Range(0, e.table.columns.Count()), (a, b) => new { Index = b, Column = a }).ToDictionary(item => item.Column.Name, item => item.Index);
                    }

                    public IDataRow Cache()
                        => new CachedRow(this, this.indexes);

                    class CachedRow : IDataRow, IOriginalDataRow
                    {
                        private readonly CurrentRow row;
                        private readonly Dictionary<string, int> map;
                        private readonly object[] values;
                        /// <summary>
                        /// Converts on every read from the stored raw value, using the column at
                        /// the same index.
                        /// </summary>
                        object IDataRow.this[string name] {
                            get {
                                var index = this.map[name];
                                var value = this.values[index];
                                return row.e.table.columns[index].ConvertValue(value);
                            }
                        }

                        /// <summary>
                        /// The raw value as read from the inner row, without conversion.
                        /// </summary>
                        object IOriginalDataRow.this[string name] {
                            get {
                                var index = this.map[name];
                                return this.values[index];
                            }
                        }

                        public CachedRow(CurrentRow row, Dictionary<string,int> map)
                        {
                            this.row = row;
                            this.map = map;
                            // Snapshots the raw value of every column from the inner current row
                            // at the moment Cache is called, so later MoveNext calls do not change
                            // it.
                            this.values = map.Keys.Select(e => row.e.rows.Current[e]).ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Name-only column descriptor returned by Columns.
        /// </summary>
        class Column : IDataColumn
        {
            public Column(string name)
            {
                this.Name = name;
            }

            public string Name { get; }
        }
    }
}
