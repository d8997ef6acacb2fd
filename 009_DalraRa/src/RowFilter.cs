/*
 * Wraps a row enumerator and yields only the rows for which the predicate returns true.
 */
namespace DalraRa {

	using MelvitoData;
	using System.Collections;
	using System.Collections.Generic;

	public class RowFilter : IEnumerator<IDataRow> {

		private readonly System.Func<IDataRow, bool> cb;
		private readonly IEnumerator<IDataRow> rows;

		public RowFilter(
			System.Func<IDataRow, bool> cb,
			IEnumerator<IDataRow> rows
		)
		{
			this.cb = cb;
			this.rows = rows;
		}

		public IDataRow Current => rows.Current;

		object IEnumerator.Current => Current;

		public void Dispose() => rows.Dispose();

		/// <summary>
		/// Skips rows until the predicate accepts one or the source ends; the predicate sees each
		/// source row exactly once.
		/// </summary>
		public bool MoveNext() {
			do {
				if( rows.MoveNext() == false ) {
					return false;
				}
			} while( cb(rows.Current) == false );
			return true;
		}

		public void Reset() => rows.Reset();
	}
}
