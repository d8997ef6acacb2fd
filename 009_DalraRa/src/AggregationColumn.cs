/*
 * Describes one column to aggregate: the name it is read and published under, its value type and
 * its aggregation mode.
 */
namespace DalraRa {
	using MelvitoData;
	using System;

	public class AggregationColumn {

		public readonly string Name;
		public readonly AggregationMode Mode;
		public readonly Type Type;

		public AggregationColumn(
			string name,
			Type type,
			AggregationMode mode
		) {
			this.Name = name;
			Type = type;
			Mode = mode;
		}
	}
}
