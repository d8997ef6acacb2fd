/*
 * Presents field format settings to a property grid through view models whose properties read and
 * write the FieldFormatModel held in Settings. FieldFormatViewModel wraps each property in a
 * ConditionalReadOnlyPropertyDescriptor, so attributes on the subclasses decide, from current
 * values, which settings can be edited. The text and numeric view models show a computed Sample
 * built from a Sample Input. RefreshProperties.All makes the grid re-read every property after an
 * edit, so the Sample and the read-only states update. The two converters map integer pattern
 * values to pattern strings for display and selection.
 */
using DrasaFen;
using MinoFen;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace ElvoRia
{
	[Editor(typeof(FieldFormatSettingsEditor), typeof(UITypeEditor))]
	public abstract class FieldFormatViewModel : CustomTypeDescriptor
	{
		/// <summary>
		/// Every property getter and setter below dereferences Settings, so it must be assigned
		/// before the grid reads the view model.
		/// </summary>
		[Browsable(false)]
		public FieldFormatModel Settings;
		/// <summary>
		/// Properties are read by type rather than by instance, so this override is not called
		/// again for itself. Each one is then wrapped with this object, so its read-only state is
		/// judged against the current values.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			var descriptors = TypeDescriptor.GetProperties(GetType(), attributes).Cast<PropertyDescriptor>()
				.Select(e => new ConditionalReadOnlyPropertyDescriptor(this, e))
				.ToArray();
			return new PropertyDescriptorCollection(descriptors);
		}
		/// <summary>
		/// Returning this makes the grid pass the view model itself as the component to the wrapped
		/// descriptors.
		/// </summary>
		public override object GetPropertyOwner(PropertyDescriptor pd) => this;
	}

	public class TextFieldFormatEditorViewModel : FieldFormatViewModel
	{
		[DisplayName("Trim")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Trim { get => Settings.Text.Trim; set => Settings.Text.Trim = value; }
		[DisplayName("Raw")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Raw { get => Settings.Text.Raw; set => Settings.Text.Raw = value; }
		/// <summary>
		/// Recomputed on every read from SampleInput and the current text settings; with no setter
		/// it appears read-only.
		/// </summary>
		[DisplayName("Sample")]
		public string Sample => DataFormatter.Format(SampleInput, Settings.Text.GetInfo());
		/// <summary>
		/// Defaults to "Sample text" padded with spaces on both ends.
		/// </summary>
		[DisplayName("Sample Input")]
		[RefreshProperties(RefreshProperties.All)]
		public string SampleInput { get; set; } = " " +
			" " +
			"Sample text" +
			"" + " " + " ";
	}

	/// <summary>
	/// Each pattern string's position in strings is the integer it converts to and from. For
	/// example, ConvertTo(1) gives "n¤" and ConvertFrom("¤ n") gives 2.
	/// </summary>
	public class CurrencyPositivePatternTypeConverter : TypeConverter
	{
		static readonly string[] strings =
		{
			"¤n",
			"n¤",
			"¤ n",
			"n ¤",
		};
		static readonly int[] ints = Enumerable.Range(0, strings.Length).ToArray();
		static readonly System.Collections.Generic.Dictionary<string, int> stringToInt =
			strings.Zip(ints, (a, b) => new { a, b }).ToDictionary(e => e.a, e => e.b);
		static readonly System.Collections.Generic.Dictionary<int, string> intToString =
			ints.Zip(strings, (a, b) => new { a, b }).ToDictionary(e => e.a, e => e.b);

		public override bool CanConvertTo(ITypeDescriptorContext context, Type t) => t == typeof(string);
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// A string that is not in the list throws KeyNotFoundException.
			return stringToInt[(string)value];
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// The value must be a boxed int from 0 to 3, otherwise the cast or the lookup throws.
			return intToString[(int)value];
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
		/// <summary>
		/// Exclusive standard values make the grid offer only these integers, displayed through
		/// ConvertTo, as a drop-down that does not accept typed values.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(ints);
		}
	}
	/// <summary>
	/// Uses the same index-to-string scheme as the positive converter, but with sixteen patterns,
	/// so valid values are 0 to 15; for example, 0 shows "(¤n)" and 15 shows "(n ¤)".
	/// </summary>
	public class CurrencyNegativePatternTypeConverter : TypeConverter
	{
		static readonly string[] strings =
		{
			"(¤n)",
			"-¤n",
			"¤-n",
			"¤n-",
			"(n¤)",
			"-n¤",
			"n-¤",
			"n¤-",
			"-n ¤",
			"-¤ n",
			"n ¤-",
			"¤ n-",
			"¤ -n",
			"n- ¤",
			"(¤ n)",
			"(n ¤)",
		};
		static readonly int[] ints = Enumerable.Range(0, strings.Length).ToArray();
		static readonly System.Collections.Generic.Dictionary<string, int> stringToInt =
			strings.Zip(ints, (a, b) => new { a, b }).ToDictionary(e => e.a, e => e.b);
		static readonly System.Collections.Generic.Dictionary<int, string> intToString =
			ints.Zip(strings, (a, b) => new { a, b }).ToDictionary(e => e.a, e => e.b);

		public override bool CanConvertTo(ITypeDescriptorContext context, Type t) => t == typeof(string);
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return stringToInt[(string)value];
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			return intToString[(int)value];
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(ints);
		}
	}
	public class NumericFieldFormatEditorViewModel : FieldFormatViewModel
	{
		[DisplayName("System Default")]
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseSystemDefaults { get => Settings.Numeric.UseSystem; set => Settings.Numeric.UseSystem = value; }
		/// <summary>
		/// Hidden from the grid and used below as a condition: Culture and UseCustom are read-only
		/// while this is false, which is while UseSystemDefaults is true.
		/// </summary>
		[Browsable(false)]
		public bool NotUseSystemDefaults => !UseSystemDefaults;
		[DisplayName("Culture")]
		[DefaultValue(typeof(System.Globalization.CultureInfo), "")]
		[RefreshProperties(RefreshProperties.All)]
		[ConditionalReadOnly(nameof(NotUseSystemDefaults))]
		public System.Globalization.CultureInfo Culture { get => Settings.Numeric.Culture; set => Settings.Numeric.Culture = value; }
		[DisplayName("Custom")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[ConditionalReadOnly(nameof(NotUseSystemDefaults))]
		public bool UseCustom { get => Settings.Numeric.UseCustom; set => Settings.Numeric.UseCustom = value; }
		/// <summary>
		/// This property and the custom fields after it can be edited only while UseCustom is true;
		/// their state depends on UseCustom alone, not on UseSystemDefaults.
		/// </summary>
		[ConditionalReadOnly(nameof(UseCustom))]
		[DisplayName("Decimal Separator")]
		[RefreshProperties(RefreshProperties.All)]
		public string DecimalSeparator { get => Settings.Numeric.DecimalSeparator; set => Settings.Numeric.DecimalSeparator = value; }

		[ConditionalReadOnly(nameof(UseCustom))]
		[DisplayName("Decimal Digits")]
		[RefreshProperties(RefreshProperties.All)]
		public int DecimalDigits { get => Settings.Numeric.DecimalDigits; set => Settings.Numeric.DecimalDigits = value; }
		[ConditionalReadOnly(nameof(UseCustom))]
		[DisplayName("Group Separator")]
		[RefreshProperties(RefreshProperties.All)]
		public string GroupSeparator { get => Settings.Numeric.GroupSeparator; set => Settings.Numeric.GroupSeparator = value; }
		[ConditionalReadOnly(nameof(UseCustom))]
		[DisplayName("Group Sizes")]
		[RefreshProperties(RefreshProperties.All)]
		public int[] GroupSizes { get => Settings.Numeric.GroupSizes; set => Settings.Numeric.GroupSizes = value; }
		[ConditionalReadOnly(nameof(UseCustom))]
		[DisplayName("Negative Sign")]
		[RefreshProperties(RefreshProperties.All)]
		public string NegativeSign { get => Settings.Numeric.NegativeSign; set => Settings.Numeric.NegativeSign = value; }
		/// <summary>
		/// Displayed through NumberNegativePatternTypeConverter, not through the currency
		/// converters above.
		/// </summary>
		[ConditionalReadOnly(nameof(UseCustom))]
		[DisplayName("Negative Pattern")]
		[TypeConverter(typeof(NumberNegativePatternTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public int NegativePattern { get => Settings.Numeric.NegativePattern; set => Settings.Numeric.NegativePattern = value; }

		/// <summary>
		/// Recomputed on every read from SampleInput and the current numeric settings.
		/// </summary>
		[DisplayName("Sample")]
		public string Sample => DataFormatter.FormatNumber(SampleInput, Settings.Numeric.GetInfo());
		/// <summary>
		/// The default is negative and has nine integer digits and two decimals, so the group
		/// separator, group sizes, decimal digits and negative settings all have something to act
		/// on.
		/// </summary>
		[DisplayName("Sample Input")]
		[RefreshProperties(RefreshProperties.All)]
		public decimal SampleInput { get; set; } = -123456789.99M;
	}
}
