/*
 * Chains row enumerators into a pipeline: filter, project, split into group enumerators, then
 * reduce each group to one aggregated row.
 */
namespace DalraRa {

	using MelvitoData;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	public static class RowsExtensions {


		public static IEnumerator<IDataRow> Filter(
			this IEnumerator<IDataRow> rows,
			System.Func<IDataRow, bool> cb
		)
		 => new RowFilter(cb, rows);

		public static IEnumerator<IDataRow> Project(
			this IEnumerator<IDataRow> rows,
			IReadOnlyDictionary<string,string> projection
		)
		 => new RowProjector(projection, rows);

		/// <summary>
		/// Projects each group lazily as the outer sequence is walked.
		/// </summary>
		public static IEnumerator<IEnumerator<IDataRow>> Project(
			this IEnumerator<IEnumerator<IDataRow>> groups,
			IReadOnlyDictionary<string,string> projection
		) {
			while( groups.MoveNext() ) {
				yield return Project(groups.Current, projection);
			}
		}

		/// <summary>
		/// A null list selects SingleGroup, an empty list selects PerRowGroups, and named columns
		/// select WhenColumnsChangeGroups, so null and empty lists are handled differently.
		/// </summary>
		public static IEnumerator<IEnumerator<IDataRow>> Group(
			this IEnumerator<IDataRow> rows,
			IEnumerable<string> group
		)
		{
			if( group == null ) {
				return new SingleGroup(rows).GetEnumerator();
			}
			if( group.Any() == false ) {
				return new PerRowGroups(rows).GetEnumerator();
			}
			return new WhenColumnsChangeGroups(group, rows).GetEnumerator();
		}


		public static IEnumerator<IDataRow> Aggregate(
			this IEnumerator<IEnumerator<IDataRow>> groups,
			IEnumerable<AggregationColumn> columns
		) => new RowAggregator(columns, groups);
	}
}
