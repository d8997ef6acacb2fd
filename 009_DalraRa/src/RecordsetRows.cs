/*
 * Adapts enumerators and recordset cursors to IDataRow sequences. InitializedRows wraps an
 * enumerator already on a row: its first MoveNext returns true without moving, so that row is
 * yielded first. RecordsetRowsEnumerator drives an IRecordset cursor, calling MoveFirst on the
 * first MoveNext and MoveNext afterwards, and ends when EndOfRecordsetException is thrown. Its
 * single RecordsetRow reads values at the moment of access, so every enumerator over one recordset
 * moves and reads the same cursor.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using RALVANO.StrongTypes;
using MelvitoData;
using System;

namespace DalraRa
{
    internal class InitializedRows : IEnumerator<IDataRow>
    {
        private IEnumerator<IDataRow> rows;
        private bool skip;
        public InitializedRows(IEnumerator<IDataRow> rows)
        {
            this.rows = rows;
            this.skip = true;
        }

        public IDataRow Current => rows.Current;

        object IEnumerator.Current => Current;

        public void Dispose()
            => rows.Dispose();

        public bool MoveNext()
        {
            if(skip) {
                this.skip = false;
                return true;
            }

            return rows.MoveNext();
        }

        public void Reset()
        {
            rows.Reset();
            this.skip = false;
        }
    }


    public class RecordsetRows : IEnumerable<IDataRow>
    {
        private readonly IRecordset rs;

        public RecordsetRows(IRecordset rs)
        {
            this.rs = rs;
        }

        public IEnumerator<IDataRow> GetEnumerator()
            => new RecordsetRowsEnumerator(rs);

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => GetEnumerator();
    }

    internal class RecordsetRowsEnumerator : IEnumerator<IDataRow>
    {
        private readonly IRecordset rs;
        private readonly RecordsetRow row;
        private readonly Dictionary<string,IColumn> map;

        /// <summary>
        /// True until the first MoveNext and again after Reset, so the next move rewinds with
        /// MoveFirst.
        /// </summary>
        private bool reset;

        public RecordsetRowsEnumerator(IRecordset rs)
        {
            this.rs = rs;
             this.row = new RecordsetRow(this);
             this.map = rs.Columns.ToDictionary(e => e.Name, e => e);
             this.reset = true;
        }

        public IDataRow Current => this.row;
        object System.Collections.IEnumerator.Current => Current;

        /// <summary>
        /// Does nothing; the recordset is left open.
        /// </summary>
        public void Dispose()
        {}

        public bool MoveNext()
        {
            try {
                if(reset) {
                    reset = false;
                    rs.MoveFirst();
                }
                else
                    rs.MoveNext();

                return true;
            } catch(EndOfRecordsetException) {
                return false;
            }
        }

        public void Reset()
        {
            this.reset = true;
        }

        class RecordsetRow : IDataRow
        {
            private readonly RecordsetRowsEnumerator rows;

            public RecordsetRow(RecordsetRowsEnumerator rows)
            {
                this.rows = rows;
            }


            public object this[string name] {
                get {
                    try {
                        // Any failure, including a name missing from the map, is rethrown with the
                        // column name and the original as inner exception.
                        return this.rows.map[name].Value;
                    } catch(Exception e) {
                        throw new Exception("Failed to get value for column: " + name, e);
                    }
                }
            }
        }
    }
}
