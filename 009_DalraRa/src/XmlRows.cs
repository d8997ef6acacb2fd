/*
 * Treats a sequence of XML elements as a table: each element is a row and its child elements,
 * matched by local name, are the columns. Query stacks equality filters and chained sorts lazily
 * and returns a new XmlRows over the result, so nothing is evaluated until enumeration.
 * XmlRowsEnumerator hands out one shared XmlRow that reads from the current element and throws for
 * a missing child.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using MelvitoData;

namespace DalraRa
{
    public class XmlRows : IDataTable, IQueryableDataRows
    {
        /// <summary>
        /// Kept as given and re-enumerated by every Columns access and every enumeration.
        /// </summary>
        private readonly IEnumerable<XElement> elements;

        public XmlRows(IEnumerable<XElement> elements)
        {
            this.elements = elements;
        }

        /// <summary>
        /// The columns are the names of the child elements, in the order they first appear.
        /// </summary>
        public IReadOnlyList<IDataColumn> Columns => elements
            .SelectMany(e => e.Elements())
            .Select(e => e.Name.LocalName)
            .Distinct()
            .Select(e => (IDataColumn)new Column(e))
            .ToArray();

        public IEnumerator<IDataRow> GetEnumerator()
            => new XmlRowsEnumerator(elements);

        /// <summary>
        /// Keeps the elements whose child values equal every condition's value, sorted by the order
        /// columns; numbers sort by value unless the column is literal.
        /// </summary>
        public IEnumerable<IDataRow> Query(IEnumerable<ColumnCondition> conditions, IEnumerable<OrderColumn> order)
        {
            IEnumerable<XElement> result = elements;
            foreach (var condition in conditions ?? Enumerable.Empty<ColumnCondition>())
            {
                // Values are compared as invariant strings: 5 becomes "5", 1.5 becomes "1.5"
                // whatever the thread culture; a null value becomes "" and so matches an empty
                // child but not a missing one, which reads as null.
                var value = Convert.ToString(condition.Value, CultureInfo.InvariantCulture);
                // Each Where captures its own condition and value, so stacked filters combine with
                // AND.
                result = result.Where(e => ChildValue(e, condition.Column) == value);
            }
            IOrderedEnumerable<XElement> ordered = null;
            foreach (var column in order ?? Enumerable.Empty<OrderColumn>())
            {
                Func<XElement, object> key = e => SortKey(ChildValue(e, column.Column), column.Literal);
                var comparer = new SortKeyComparer();
                // The first order column sorts and later ones only break its ties: [Region asc,
                // Amount desc] orders by Region, then by Amount descending within each Region.
                if (ordered == null)
                    ordered = column.Descending ? result.OrderByDescending(key, comparer) : result.OrderBy(key, comparer);
                else
                    ordered = column.Descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer);
            }
            return new XmlRows((IEnumerable<XElement>)ordered ?? result);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => GetEnumerator();

        /// <summary>
        /// Matches on local name only, so namespaces are ignored; returns null when no child has
        /// that name.
        /// </summary>
        internal static string ChildValue(XElement element, string column)
            => element.Elements().FirstOrDefault(e => e.Name.LocalName == column)?.Value;

        private static object SortKey(string value, bool literal)
        {
            // "10" and "9" sort as 9, 10 numerically, but as literals ordinal order puts "10"
            // first; NumberStyles.Number also accepts "1,000" as 1000.
            if (!literal && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var number))
                return number;
            return value;
        }

        /// <summary>
        /// Numbers come before text; text compares ordinally.
        /// </summary>
        private class SortKeyComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                // A missing child gives a null key, which is not a decimal, so it sorts after
                // every number but before any text, since CompareOrdinal ranks null lowest.
                if (x is decimal a && y is decimal b) return a.CompareTo(b);
                if (x is decimal) return -1;
                if (y is decimal) return 1;
                return string.CompareOrdinal((string)x, (string)y);
            }
        }

        class Column : IDataColumn
        {
            public Column(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }

    public class XmlRowsEnumerator : IEnumerator<IDataRow>
    {
        private readonly IEnumerator<XElement> e;
        private readonly XmlRow row;

        /// <summary>
        /// Starts a fresh pass over the elements for each enumerator.
        /// </summary>
        public XmlRowsEnumerator(IEnumerable<XElement> elements)
        {
            this.e = elements.GetEnumerator();
            this.row = new XmlRow(this);
        }

        /// <summary>
        /// Always the same XmlRow; call Cache to keep values after MoveNext.
        /// </summary>
        public IDataRow Current => this.row;
        object System.Collections.IEnumerator.Current => Current;

        public void Dispose()
        {}

        public bool MoveNext()
            => e.MoveNext();

        public void Reset()
            => e.Reset();

        class XmlRow : IDataRowWithCache
        {
            private readonly XmlRowsEnumerator rows;

            public XmlRow(XmlRowsEnumerator rows)
            {
                this.rows = rows;
            }

            /// <summary>
            /// Uses First, so a missing child throws InvalidOperationException, unlike the cached
            /// copy.
            /// </summary>
            public object this[string column] => this.rows.e.Current.Elements().First(e => e.Name.LocalName == column).Value;

            /// <summary>
            /// Keeps the current element, so the copy reads the same values after MoveNext; a
            /// missing child reads as null.
            /// </summary>
            public IDataRow Cache() => new CachedXmlRow(this.rows.e.Current);
        }

        class CachedXmlRow : IDataRow, IOriginalDataRow
        {
            private readonly XElement element;

            public CachedXmlRow(XElement element)
            {
                this.element = element;
            }

            public object this[string column] => XmlRows.ChildValue(element, column);
        }
    }
}
