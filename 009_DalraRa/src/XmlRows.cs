using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using MelvitoData;

namespace DalraRa
{
    public class XmlRows : IDataTable, IQueryableDataRows
    {
        private readonly IEnumerable<XElement> elements;

        public XmlRows(IEnumerable<XElement> elements)
        {
            this.elements = elements;
        }

        public IReadOnlyList<IDataColumn> Columns => throw new NotImplementedException();

        public IEnumerator<IDataRow> GetEnumerator()
            => throw new NotImplementedException();

        public IEnumerable<IDataRow> Query(IEnumerable<ColumnCondition> conditions, IEnumerable<OrderColumn> order)
            => throw new NotImplementedException();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => throw new NotImplementedException();

    }

    public class XmlRowsEnumerator : IEnumerator<IDataRow>
    {
        private readonly IEnumerator<XElement> e;
        private readonly XmlRow row;

        public XmlRowsEnumerator(IEnumerable<XElement> elements)
        {
            this.e = elements.GetEnumerator();
            this.row = new XmlRow(this);
        }

        public IDataRow Current => this.row;
        object System.Collections.IEnumerator.Current => Current;

        public void Dispose()
        {}

        public bool MoveNext()
            => e.MoveNext();

        public void Reset()
            => e.Reset();

        class XmlRow : IDataRow
        {
            private readonly XmlRowsEnumerator rows;

            public XmlRow(XmlRowsEnumerator rows)
            {
                this.rows = rows;
            }

            /// <summary>
            /// Takes the first child element whose local name matches, ignoring namespace; throws
            /// InvalidOperationException when none exists.
            /// </summary>
            public object this[string column] => this.rows.e.Current.Elements().First(e => e.Name.LocalName == column).Value;
        }
    }
}
