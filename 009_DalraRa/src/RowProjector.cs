/*
 * Renames columns while enumerating: the single ProjectedRow answers a read of a name by reading
 * the mapped name from the inner current row. With map {"Total": "AMT"}, row["Total"] returns
 * inner["AMT"]; a name missing from the map throws KeyNotFoundException.
 */
using System.Collections.Generic;

using MelvitoData;

namespace DalraRa
{
    public class RowProjector : IEnumerator<IDataRow>
    {
        private readonly IEnumerator<IDataRow> rows;
        private readonly ProjectedRow row;
        private readonly IReadOnlyDictionary<string,string> map;

        public RowProjector(IReadOnlyDictionary<string,string> projection, IEnumerator<IDataRow> rows)
        {
            this.rows = rows;
            this.row = new ProjectedRow(this);
            this.map = projection;
        }

        /// <summary>
        /// Always returns the same row, whose values follow the inner cursor.
        /// </summary>
        public IDataRow Current
        {
            get {
                var _ = this.rows.Current; // validate
                return row;
            }
        }

        object System.Collections.IEnumerator.Current => Current;

        public void Dispose()
            => rows.Dispose();

        /// <summary>
        /// Movement, reset and disposal pass straight to the inner enumerator.
        /// </summary>
        public bool MoveNext()
            => rows.MoveNext();

        public void Reset()
            => rows.Reset();

        class ProjectedRow : IDataRow
        {
            private readonly RowProjector projector;

            public ProjectedRow(RowProjector projector)
            {
                this.projector = projector;
            }
            public object this[string column] => this.projector.rows.Current[this.projector.map[column]];
        }
    }
}
