/*
 * Mutable accumulators for one aggregator; each mode and input type reads and writes only the
 * fields its handlers use.
 */
namespace DalraRa {
	using System;

	public class AggregationState {
		public Object Value;
		public int Count;
		public decimal DecimalTotal;
		public decimal? DecimalExtreme;
		public double? DoubleExtreme;
		public long LongTotal;
		public long? LongExtreme;
		public ulong ULongTotal;
		public ulong? ULongExtreme;
	}
}
