/*
 * Folds a stream of boxed values into one result for a chosen mode: sum, average, min, max, count
 * or pass-through. Only the mode is known at construction; the first call to Aggregate reads the
 * value's runtime type and binds two delegates, one that folds values into the shared
 * AggregationState and one that reads the result back. Integer inputs accumulate in long or ulong,
 * float and double sums and averages in decimal, and float and double extremes in double. Average
 * and min/max results of integer types, and min/max of float, are converted back to the input
 * type. Sums stay in the wide accumulator type, and averages of double or float come back as
 * decimal. Outside pass-through mode, every later value must have exactly the first value's
 * runtime type.
 */
namespace DalraRa {
	using MelvitoData;
	using System;
	using System.Linq;
	using System.Web;
	using static System.Convert;

	public class Aggregator {

		/// <summary>
		/// Runtime type of the first validated value; null until then, and fixed for the rest of
		/// this instance's life.
		/// </summary>
		private Type type;

		private readonly AggregationState state;
		private readonly AggregationMode mode;

		/// <summary>
		/// Result reader: bound in the constructor for None mode, otherwise on the first value, so
		/// it stays null until a value arrives.
		/// </summary>
		private Func<Object> ValueDelegate;
		/// <summary>
		/// Folds one value into state; it is bound at the same moment as ValueDelegate, and the two
		/// always use the same accumulator fields.
		/// </summary>
		private Action<Object> AggregateDelegate;

		/// <summary>
		/// Runs before every fold; it is null in None mode, so pass-through accepts values of any
		/// type, including null.
		/// </summary>
		private Action<Object> ValidationDelegate;

		#region Value handlers

		#region Sum handlers

		/// <summary>
		/// Sum results keep the accumulator type rather than the input type: byte, ushort and uint
		/// sums come back as ulong, and char, short and int sums as long.
		/// </summary>
		private Object Sum_Byte_Value() => Sum_UInt_Value();

		private Object Sum_Char_Value() => Sum_Int_Value();

		private Object Sum_Int_Value() => Sum_Long_Value();

		private Object Sum_UInt_Value() => Sum_ULong_Value();

		private Object Sum_Long_Value() => state.LongTotal;

		private Object Sum_ULong_Value() => state.ULongTotal;

		/// <summary>
		/// Float and double sums are read from the decimal total, so the caller receives a decimal.
		/// </summary>
		private Object Sum_Double_Value() => Sum_Decimal_Value();

		private Object Sum_Float_Value() => Sum_Decimal_Value();

		private Object Sum_Short_Value() => Sum_Int_Value();

		private Object Sum_UShort_Value() => Sum_UInt_Value();

		private Object Sum_Decimal_Value() => state.DecimalTotal;

		#endregion

		#region Average handlers

		/// <summary>
		/// Integer averages divide in long or ulong and then convert to the input type: for ints 3
		/// and 4 the total 7 divided by count 2 truncates to 3, returned as an int.
		/// </summary>
		private Object Average_Int_Value() => ChangeType(Average_Long_Value(), typeof(int));

		private Object Average_Byte_Value() => ChangeType(Average_UInt_Value(), typeof(byte));

		/// <summary>
		/// Char averages pass through int before Convert turns the code point back into a char.
		/// </summary>
		private Object Average_Char_Value() => ChangeType(Average_Int_Value(), typeof(char));

		private Object Average_UInt_Value() => ChangeType(Average_ULong_Value(), typeof(uint));
		
		/// <summary>
		/// With no values this returns a boxed int 0 rather than a long, which the narrowing
		/// wrappers still convert to their own type.
		/// </summary>
		private Object Average_Long_Value()
		{
			return state.Count == 0 ? 0 : state.LongTotal / (state.Count);
		}

		/// <summary>
		/// Byte values 10, 20 and 25 give a total of 55 and a count of 3, so the integer division
		/// yields 18, which Average_Byte_Value converts to a byte.
		/// </summary>
		private Object Average_ULong_Value()
		{
			return state.Count == 0 ? 0 : state.ULongTotal / (ulong)(state.Count);
		}

		/// <summary>
		/// Double and float averages are computed in decimal and returned as decimal, not as the
		/// input type.
		/// </summary>
		public Object Average_Double_Value() => Average_Decimal_Value();

		public Object Average_Float_Value() => Average_Decimal_Value();

		private Object Average_Short_Value() => ChangeType(Average_Int_Value(), typeof(short));

		private Object Average_UShort_Value() => ChangeType(Average_UInt_Value(), typeof(ushort));
		
		/// <summary>
		/// Decimal division keeps the fraction, so the values 1 and 2 average to 1.5.
		/// </summary>
		private Object Average_Decimal_Value()
		{
			return state.Count == 0 ? Decimal.Zero : state.DecimalTotal / (state.Count);
		}

		#endregion

		#region MinMax handlers

		/// <summary>
		/// Min and max share these readers because both keep one extreme per accumulator; the
		/// wrappers narrow the long, ulong or double extreme back to the input type.
		/// </summary>
		private Object MinMax_Int_Value() => ChangeType(MinMax_Long_Value(), typeof(int));

		private Object MinMax_Byte_Value() => ChangeType(MinMax_UInt_Value(), typeof(byte));

		private Object MinMax_Char_Value() => ChangeType(MinMax_Int_Value(), typeof(char));

		private Object MinMax_UInt_Value() => ChangeType(MinMax_ULong_Value(), typeof(uint));

		private Object MinMax_Long_Value() => state.LongExtreme;

		private Object MinMax_ULong_Value() => state.ULongExtreme;

		private Object MinMax_Double_Value() => state.DoubleExtreme;

		/// <summary>
		/// Float extremes are tracked as double and converted back to float only when read.
		/// </summary>
		private Object MinMax_Float_Value() => ChangeType(MinMax_Double_Value(), typeof(float));

		private Object MinMax_Short_Value() => ChangeType(MinMax_Int_Value(), typeof(short));

		private Object MinMax_UShort_Value() => ChangeType(MinMax_UInt_Value(), typeof(ushort));

		private Object MinMax_Decimal_Value() => state.DecimalExtreme;

		#endregion

		#region Other handlers

		/// <summary>
		/// Reports how many values were folded, as an int, regardless of their contents.
		/// </summary>
		private Object Count_Value() => state.Count;

		/// <summary>
		/// Returns the most recently aggregated value, or null if none has arrived.
		/// </summary>
		private Object None_Value() => state.Value;

		#endregion

		#endregion

		/// <summary>
		/// In every mode except None, reading before any value throws NotImplementedException,
		/// because the reader is bound only once the first value reveals the type.
		/// </summary>
		public object Value {
			get {
				if( ValueDelegate == null )  {
					throw new NotImplementedException();
				}
				return ValueDelegate();
			}
		}

		/// <summary>
		/// None mode binds its delegates immediately and skips validation; the other modes defer
		/// binding to ValidateType on the first value.
		/// </summary>
		public Aggregator(AggregationMode mode) {
			this.state = new AggregationState();
			this.mode = mode;
			if( mode == AggregationMode.None ) {
				ValidationDelegate = null;
				AggregateDelegate = None_Aggregate;
				ValueDelegate = None_Value;
			} else {
				ValidationDelegate = ValidateType;
			}
		}

		#region Aggregate handlers

		#region Sum aggregators

		/// <summary>
		/// Each input is widened through Convert to long, ulong or decimal before adding, so narrow
		/// inputs are summed in the wide total rather than in their own type.
		/// </summary>
		private void Sum_Int_Aggregate(Object value) => Sum_Long_Aggregate(value);

		private void Sum_Byte_Aggregate(Object value) => Sum_ULong_Aggregate(value);

		private void Sum_Char_Aggregate(Object value) => Sum_Long_Aggregate(value);

		private void Sum_UInt_Aggregate(Object value) => Sum_ULong_Aggregate(value);

		private void Sum_Long_Aggregate(Object value)
		{
			state.LongTotal += (long)ChangeType(value, typeof(long));
		}

		private void Sum_ULong_Aggregate(Object value)
		{
			state.ULongTotal += (ulong) ChangeType(value, typeof(ulong));
		}

		/// <summary>
		/// Convert.ToDecimal throws OverflowException for NaN, infinities and values beyond
		/// decimal's range, so such float or double inputs fail here.
		/// </summary>
		private void Sum_Double_Aggregate(Object value) => Sum_Decimal_Aggregate(value);

		private void Sum_Float_Aggregate(Object value) => Sum_Decimal_Aggregate(value);

		private void Sum_Short_Aggregate(Object value) => Sum_Int_Aggregate(value);

		private void Sum_UShort_Aggregate(Object value) => Sum_UInt_Aggregate(value);

		private void Sum_Decimal_Aggregate(Object value)
		{
			state.DecimalTotal += (decimal) ChangeType(value, typeof(decimal));
		}

		#endregion

		#region Average aggregators

		/// <summary>
		/// Averages increment the count and add into the same wide totals the sum handlers use; the
		/// reader later divides the total by the count.
		/// </summary>
		private void Average_Int_Aggregate(Object value) => Average_Long_Aggregate(value);

		private void Average_Byte_Aggregate(Object value) => Average_ULong_Aggregate(value);

		private void Average_Char_Aggregate(Object value) => Average_Long_Aggregate(value);

		private void Average_UInt_Aggregate(Object value) => Average_ULong_Aggregate(value);

		private void Average_Long_Aggregate(Object value)
		{
			state.Count++;
			state.LongTotal += (long) ChangeType(value, typeof(long));
		}

		private void Average_ULong_Aggregate(Object value)
		{
			state.Count++;
			state.ULongTotal += (ulong) ChangeType(value, typeof(ulong));
		}

		private void Average_Double_Aggregate(Object value) => Average_Decimal_Aggregate(value);

		private void Average_Float_Aggregate(Object value) => Average_Decimal_Aggregate(value);

		private void Average_Short_Aggregate(Object value) => Average_Int_Aggregate(value);

		private void Average_UShort_Aggregate(Object value) => Average_UInt_Aggregate(value);

		private void Average_Decimal_Aggregate(Object value)
		{
			state.Count++;
			state.DecimalTotal += (decimal) ChangeType(value, typeof(decimal));
		}

		#endregion

		#region Max aggregators

		/// <summary>
		/// The first value seeds the nullable extreme, and later values replace it only when
		/// larger: for 3, 9 and 5 the extreme goes 3, 9, 9.
		/// </summary>
		private void Max_Int_Aggregate(Object value) => Max_Long_Aggregate(value);

		private void Max_Byte_Aggregate(Object value) => Max_ULong_Aggregate(value);

		private void Max_Char_Aggregate(Object value) => Max_Long_Aggregate(value);

		private void Max_UInt_Aggregate(Object value) => Max_ULong_Aggregate(value);

		private void Max_Long_Aggregate(Object value)
		{
			var v = (long) ChangeType(value, typeof(long));
			this.state.LongExtreme = this.state.LongExtreme.HasValue ? Math.Max(this.state.LongExtreme.Value, v) : v;
		}

		private void Max_ULong_Aggregate(Object value)
		{
			var v = (ulong) ChangeType(value, typeof(ulong));
			this.state.ULongExtreme = this.state.ULongExtreme.HasValue ? Math.Max(this.state.ULongExtreme.Value, v) : v;
		}

		private void Max_Double_Aggregate(Object value)
		{
			var v = (double) ChangeType(value, typeof(double));
			this.state.DoubleExtreme = this.state.DoubleExtreme.HasValue ? Math.Max(this.state.DoubleExtreme.Value, v) : v;
		}

		private void Max_Float_Aggregate(Object value) => Max_Double_Aggregate(value);

		private void Max_Short_Aggregate(Object value) => Max_Int_Aggregate(value);

		private void Max_UShort_Aggregate(Object value) => Max_UInt_Aggregate(value);

		/// <summary>
		/// Unboxes directly instead of calling Convert, which works because ValidateType has
		/// already fixed the runtime type to decimal; a boxed value of any other type would throw
		/// InvalidCastException.
		/// </summary>
		private void Max_Decimal_Aggregate(Object value)
		{
			if (this.state.DecimalExtreme.HasValue)
			{
				this.state.DecimalExtreme = Math.Max(this.state.DecimalExtreme.Value, (decimal)value);
			}
			else
			{
				this.state.DecimalExtreme = (decimal)value;
			}
		}

		#endregion

		#region Min aggregators

		/// <summary>
		/// These mirror the max aggregators using Math.Min: for 3, 9 and 5 the extreme stays 3.
		/// </summary>
		private void Min_Int_Aggregate(Object value) => Min_Long_Aggregate(value);

		private void Min_Byte_Aggregate(Object value) => Min_ULong_Aggregate(value);

		private void Min_Char_Aggregate(Object value) => Min_Long_Aggregate(value);

		private void Min_UInt_Aggreagte(Object value) => Min_ULong_Aggregate(value);
		
		private void Min_Long_Aggregate(Object value)
		{
			var v = (long) ChangeType(value, typeof(long));
			state.LongExtreme = state.LongExtreme.HasValue ? Math.Min(state.LongExtreme.Value, v) : v;
		}

		private void Min_ULong_Aggregate(Object value)
		{
			var v = (ulong) ChangeType(value, typeof(ulong));
			state.ULongExtreme = state.ULongExtreme.HasValue ? Math.Min(state.ULongExtreme.Value, v) : v;
		}

		private void Min_Double_Aggregate(Object value)
		{
			var v = (double) ChangeType(value, typeof(double));
			state.DoubleExtreme = state.DoubleExtreme.HasValue ? Math.Min(state.DoubleExtreme.Value, v) : v;
		}

		private void Min_Float_Aggregate(Object value) => Min_Double_Aggregate(value);

		private void Min_Short_Aggregate(Object value) => Min_Int_Aggregate(value);

		private void Min_UShort_Aggregate(Object value) => Min_UInt_Aggreagte(value);

		private void Min_Decimal_Aggregate(Object value)
		{
			if (state.DecimalExtreme.HasValue)
			{
				state.DecimalExtreme = Math.Min(state.DecimalExtreme.Value, (decimal)value);
			}
			else
			{
				state.DecimalExtreme = (decimal)value;
			}
		}

		#endregion

		#region Other aggregators

		/// <summary>
		/// The value is counted but never converted, so any runtime type is accepted once
		/// validation passes.
		/// </summary>
		private void Count_Aggregate(Object value)
		{
			state.Count++;
		}

		/// <summary>
		/// Overwrites instead of folding, so only the last value is kept.
		/// </summary>
		private void None_Aggregate(Object value)
		{
			state.Value = value;
		}

		#endregion

		#endregion

		/// <summary>
		/// Validation must run before folding, because the first validation is what binds
		/// AggregateDelegate; with the order reversed, the first value would hit the null check.
		/// </summary>
		public void Aggregate(object value) {
			if( ValidationDelegate != null ) {
				ValidationDelegate(value);
			}
			if( AggregateDelegate == null ) {
				throw new NotImplementedException();
			}
			AggregateDelegate(value);
		}

		/// <summary>
		/// A null value fails at GetType, so every mode except None needs non-null input.
		/// </summary>
		private void ValidateType(object value) 
		{
			var ct = value.GetType();
			// On the first value, the type is recorded and a reader and folder are chosen for the
			// mode and type.
			if( this.type == null ) {

				this.type = ct;

				// Each branch pairs a reader and a folder over the same accumulator; for example,
				// an int sum folds into LongTotal and reads LongTotal back.
				switch (this.mode)
				{
					case AggregationMode.Average:
					{
						if (this.type == typeof(int))
						{
							this.ValueDelegate = this.Average_Int_Value;
							this.AggregateDelegate = this.Average_Int_Aggregate;
						}
						else if (this.type == typeof(uint))
						{
							this.ValueDelegate = this.Average_UInt_Value;
							this.AggregateDelegate = this.Average_UInt_Aggregate;
						}
						else if (this.type == typeof(byte))
						{
							this.ValueDelegate = this.Average_Byte_Value;
							this.AggregateDelegate = this.Average_Byte_Aggregate;
						}
						else if (this.type == typeof(char))
						{
							this.ValueDelegate = this.Average_Char_Value;
							this.AggregateDelegate = this.Average_Char_Aggregate;
						}
						else if (this.type == typeof(short))
						{
							this.ValueDelegate = this.Average_Short_Value;
							this.AggregateDelegate = this.Average_Short_Aggregate;
						}
						else if (this.type == typeof(ushort))
						{
							this.ValueDelegate = this.Average_UShort_Value;
							this.AggregateDelegate = this.Average_UShort_Aggregate;
						}
						else if (this.type == typeof(decimal))
						{
							this.ValueDelegate = this.Average_Decimal_Value;
							this.AggregateDelegate = this.Average_Decimal_Aggregate;
						}
						else if (this.type == typeof(double))
						{
							this.ValueDelegate = this.Average_Double_Value;
							this.AggregateDelegate = this.Average_Double_Aggregate;
						}
						else if (this.type == typeof(float))
						{
							this.ValueDelegate = this.Average_Float_Value;
							this.AggregateDelegate = this.Average_Float_Aggregate;
						}
						else if (this.type == typeof(long))
						{
							this.ValueDelegate = this.Average_Long_Value;
							this.AggregateDelegate = this.Average_Long_Aggregate;
						}
						else if (this.type == typeof(ulong))
						{
							this.ValueDelegate = this.Average_ULong_Value;
							this.AggregateDelegate = this.Average_ULong_Aggregate;
						}
						break;
					}

					// Count binds for any input type, so it never reaches the unsupported-type
					// error below.
					case AggregationMode.Count:
					{
						this.ValueDelegate = this.Count_Value;
						this.AggregateDelegate = this.Count_Aggregate;
						break;
					}
					
					case AggregationMode.Max:
					{
						if (this.type == typeof(int))
						{
							this.ValueDelegate = this.MinMax_Int_Value;
							this.AggregateDelegate = this.Max_Int_Aggregate;
						}
						else if (this.type == typeof(uint))
						{
							this.ValueDelegate = this.MinMax_UInt_Value;
							this.AggregateDelegate = this.Max_UInt_Aggregate;
						}
						else if (this.type == typeof(byte))
						{
							this.ValueDelegate = this.MinMax_Byte_Value;
							this.AggregateDelegate = this.Max_Byte_Aggregate;
						}
						else if (this.type == typeof(char))
						{
							this.ValueDelegate = this.MinMax_Char_Value;
							this.AggregateDelegate = this.Max_Char_Aggregate;
						}
						else if (this.type == typeof(short))
						{
							this.ValueDelegate = this.MinMax_Short_Value;
							this.AggregateDelegate = this.Max_Short_Aggregate;
						}
						else if (this.type == typeof(ushort))
						{
							this.ValueDelegate = this.MinMax_UShort_Value;
							this.AggregateDelegate = this.Max_UShort_Aggregate;
						}
						else if (this.type == typeof(decimal))
						{
							this.ValueDelegate = this.MinMax_Decimal_Value;
							this.AggregateDelegate = this.Max_Decimal_Aggregate;
						}
						else if (this.type == typeof(double))
						{
							this.ValueDelegate = this.MinMax_Double_Value;
							this.AggregateDelegate = this.Max_Double_Aggregate;
						}
						else if (this.type == typeof(float))
						{
							this.ValueDelegate = this.MinMax_Float_Value;
							this.AggregateDelegate = this.Max_Float_Aggregate;
						}
						else if (this.type == typeof(long))
						{
							this.ValueDelegate = this.MinMax_Long_Value;
							this.AggregateDelegate = this.Max_Long_Aggregate;
						}
						else if (this.type == typeof(ulong))
						{
							this.ValueDelegate = this.MinMax_ULong_Value;
							this.AggregateDelegate = this.Max_ULong_Aggregate;
						}
						break;
					}

					case AggregationMode.Min:
					{
						if (this.type == typeof(int))
						{
							this.ValueDelegate = this.MinMax_Int_Value;
							this.AggregateDelegate = this.Min_Int_Aggregate;
						}
						else if (this.type == typeof(uint))
						{
							this.ValueDelegate = this.MinMax_UInt_Value;
							this.AggregateDelegate = this.Min_UInt_Aggreagte;
						}
						else if (this.type == typeof(byte))
						{
							this.ValueDelegate = this.MinMax_Byte_Value;
							this.AggregateDelegate = this.Min_Byte_Aggregate;
						}
						else if (this.type == typeof(char))
						{
							this.ValueDelegate = this.MinMax_Char_Value;
							this.AggregateDelegate = this.Min_Char_Aggregate;
						}
						else if (this.type == typeof(short))
						{
							this.ValueDelegate = this.MinMax_Short_Value;
							this.AggregateDelegate = this.Min_Short_Aggregate;
						}
						else if (this.type == typeof(ushort))
						{
							this.ValueDelegate = this.MinMax_UShort_Value;
							this.AggregateDelegate = this.Min_UShort_Aggregate;
						}
						else if (this.type == typeof(decimal))
						{
							this.ValueDelegate = this.MinMax_Decimal_Value;
							this.AggregateDelegate = this.Min_Decimal_Aggregate;
						}
						else if (this.type == typeof(double))
						{
							this.ValueDelegate = this.MinMax_Double_Value;
							this.AggregateDelegate = this.Min_Double_Aggregate;
						}
						else if (this.type == typeof(float))
						{
							this.ValueDelegate = this.MinMax_Float_Value;
							this.AggregateDelegate = this.Min_Float_Aggregate;
						}
						else if (this.type == typeof(long))
						{
							this.ValueDelegate = this.MinMax_Long_Value;
							this.AggregateDelegate = this.Min_Long_Aggregate;
						}
						else if (this.type == typeof(ulong))
						{
							this.ValueDelegate = this.MinMax_ULong_Value;
							this.AggregateDelegate = this.Min_ULong_Aggregate;
						}
						break;
					}

					case AggregationMode.Sum:
					{

						if (this.type == typeof(int))
						{
							this.ValueDelegate = this.Sum_Int_Value;
							this.AggregateDelegate = this.Sum_Int_Aggregate;
						}
						else if (this.type == typeof(uint))
						{
							this.ValueDelegate = this.Sum_UInt_Value;
							this.AggregateDelegate = this.Sum_UInt_Aggregate;
						}
						else if (this.type == typeof(byte))
						{
							this.ValueDelegate = this.Sum_Byte_Value;
							this.AggregateDelegate = this.Sum_Byte_Aggregate;
						}
						else if (this.type == typeof(char))
						{
							this.ValueDelegate = this.Sum_Char_Value;
							this.AggregateDelegate = this.Sum_Char_Aggregate;
						}
						else if (this.type == typeof(short))
						{
							this.ValueDelegate = this.Sum_Short_Value;
							this.AggregateDelegate = this.Sum_Short_Aggregate;
						}
						else if (this.type == typeof(ushort))
						{
							this.ValueDelegate = this.Sum_UShort_Value;
							this.AggregateDelegate = this.Sum_UShort_Aggregate;
						}
						else if (this.type == typeof(decimal))
						{
							this.ValueDelegate = this.Sum_Decimal_Value;
							this.AggregateDelegate = this.Sum_Decimal_Aggregate;
						}
						else if (this.type == typeof(double))
						{
							this.ValueDelegate = this.Sum_Double_Value;
							this.AggregateDelegate = this.Sum_Double_Aggregate;
						}
						else if (this.type == typeof(float))
						{
							this.ValueDelegate = this.Sum_Float_Value;
							this.AggregateDelegate = this.Sum_Float_Aggregate;
						}
						else if (this.type == typeof(long))
						{
							this.ValueDelegate = this.Sum_Long_Value;
							this.AggregateDelegate = this.Sum_Long_Aggregate;
						}
						else if (this.type == typeof(ulong))
						{
							this.ValueDelegate = this.Sum_ULong_Value;
							this.AggregateDelegate = this.Sum_ULong_Aggregate;
						}
						break;
					}

					case AggregationMode.None: {
						this.ValueDelegate = this.None_Value;
						this.AggregateDelegate = this.None_Aggregate;
						break;
					}

				}

				// Any type outside the eleven numeric types listed leaves both delegates null in
				// sum, average, min and max, and is rejected here.
				if (this.ValueDelegate == null || this.AggregateDelegate == null)
				{					
					throw new Exception($"Aggregation unsupported for type: {this.type}");
				}
			} else {
				// Later values are compared by exact runtime type, so an int arriving after a long
				// is rejected even though Convert could widen it.
				if( this.type != ct ) {
					throw new InvalidOperationException($"cannot aggregate values of different types, got: {ct}, expected: {this.type}");
				}
			}
		}
	}
}
