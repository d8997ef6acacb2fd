/*
 * Turns each group of rows into a single row. The values of that row come from fresh Aggregator
 * instances, one per configured column, each fed the column of the same name from every row in the
 * group.
 */
namespace DalraRa {
	using MelvitoData;
	using System;
	using System.Linq;
	using System.Collections;
	using System.Collections.Generic;

	public class RowAggregator : IEnumerator<IDataRow> {

		private bool eof;
		private readonly IEnumerator<IEnumerator<IDataRow>> groups;

		private IEnumerable<AggregationColumn> columns;

		#region Aggregation row

		private class AggregationRow : IDataRow {
			public object this[string column] {
				get {
					// An unknown column name throws instead of returning null.
					if( Columns.TryGetValue(column, out var aggregator) == false ) {
						throw new Exception($"column not found: " + column);
					}
					return aggregator.Value;
				}
			}
			
			public readonly Dictionary<string, Aggregator> Columns = new Dictionary<string, Aggregator>();
		}

		private AggregationRow row;

		#endregion

		public RowAggregator(
			IEnumerable<AggregationColumn> columns,
			IEnumerator<IEnumerator<IDataRow>> groups
		) {
			this.columns = columns;
			this.groups = groups;
		}

		#region Enumerator

		/// <summary>
		/// Returns the row built by the last successful MoveNext; it is null before the first call
		/// and throws once the groups are exhausted.
		/// </summary>
		public IDataRow Current {
			get {
				if( eof ) {
					throw new InvalidOperationException();
				}
				return row;
			}
		}

		object IEnumerator.Current => Current;
		
		public void Dispose() {
			groups.Dispose();
		}

		public bool MoveNext() {

			if( eof ) {
				return false;
			}

			if( groups.MoveNext() == false ) {
				eof = true;
				return false;
			}

			var rows = groups.Current;
			// A new row and new aggregators are created for each group so that no totals carry
			// over, and the whole group is consumed before returning.
			row = new AggregationRow();
			foreach(var column in columns ) {
				row.Columns[column.Name] = new Aggregator(column.Mode);
			}
			
			while( rows.MoveNext() ) {
				var r = rows.Current;
				foreach( var column in row.Columns ) {
					column.Value.Aggregate(r[column.Key]);
				}
			}

			return true;			
		}

		public void Reset() {
			groups.Reset();
		}

		#endregion
	}
}
