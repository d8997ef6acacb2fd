/*
 * Wraps a field's stored format settings in one editable model per format kind and builds from
 * them the format information passed on for formatting. Each part model holds a reference to the
 * matching part of Data, so its setters write straight into the stored settings, and GetInfo reads
 * them at call time. Cultures resolves the culture: system settings take the culture of the
 * calling thread, and otherwise the stored culture is read.
 */
using System.Globalization;
using System.Threading;
using MelvitoData;
using MinoFen.Formatters;

namespace MinoFen
{
    /// <summary>
    /// Edits a field's stored format settings and turns them into the format information that
    /// DataFormatter takes, one part per format kind.
    /// </summary>
    public class FieldFormatModel
    {
        /// <summary>
        /// The part models keep the part objects found here at construction. Assigning a new part
        /// to Data later leaves them editing the old one.
        /// </summary>
        public readonly FieldFormatData Data;

        public FieldFormatModel(FieldFormatData data)
        {
            // A null argument yields fresh defaults, and each null part is replaced before its
            // model wraps it, so the models never hold null data.
            Data = data ?? new FieldFormatData();
            if (Data.Text == null) Data.Text = new TextFormatData();
            if (Data.Numeric == null) Data.Numeric = new NumericFormatData();
            if (Data.DateTime == null) Data.DateTime = new DateTimeFormatData();
            if (Data.Currency == null) Data.Currency = new CurrencyFormatData();
            Text = new TextFormatModel(Data.Text);
            Numeric = new NumericFormatModel(Data.Numeric);
            DateTime = new DateTimeFormatModel(Data.DateTime);
            Currency = new CurrencyFormatModel(Data.Currency);
        }

        public FieldFormatKind Kind { get => Data.Kind; set => Data.Kind = value; }
        public TextFormatModel Text { get; }
        public NumericFormatModel Numeric { get; }
        public DateTimeFormatModel DateTime { get; }
        public CurrencyFormatModel Currency { get; }
    }
}

namespace MinoFen.Formatters
{
    internal static class Cultures
    {
        /// <summary>System settings mean the culture of the running thread.</summary>
        public static CultureInfo Get(bool useSystem, CultureInfoData culture)
        {
            // The result depends on the thread that calls GetInfo, not on the one that edited the
            // settings.
            if (useSystem) return Thread.CurrentThread.CurrentCulture;
            return culture.ReadFieldFormattingCultureInfo();
        }

        public static CultureInfoData ToData(CultureInfo culture)
        {
            // Only the culture's name is kept, and a null culture clears the stored one.
            return culture == null ? null : new CultureInfoData { Name = culture.Name };
        }
    }

    public class TextFormatModel
    {
        private readonly TextFormatData data;

        public TextFormatModel(TextFormatData data)
        {
            this.data = data;
        }

        public bool Trim { get => data.Trim; set => data.Trim = value; }
        public bool Raw { get => data.Raw; set => data.Raw = value; }

        public DataFormatterTextFormatInfo GetInfo() => new DataFormatterTextFormatInfo { Trim = data.Trim, Raw = data.Raw };
    }

    public class NumericFormatModel
    {
        protected readonly NumericFormatData data;

        public NumericFormatModel(NumericFormatData data)
        {
            this.data = data;
        }

        public bool UseSystem { get => data.UseSystem; set => data.UseSystem = value; }
        /// <summary>
        /// Reads the stored culture whatever UseSystem says, so the editor keeps showing the chosen
        /// culture while system settings are on.
        /// </summary>
        public CultureInfo Culture { get => Cultures.Get(false, data.Culture); set => data.Culture = Cultures.ToData(value); }
        public bool UseCustom { get => data.UseCustom; set => data.UseCustom = value; }
        /// <summary>
        /// Unset values fall back to BaseFormat, which follows UseSystem. For example, with system
        /// settings on and a thread culture of en-US, an unset DecimalSeparator reads as ".".
        /// </summary>
        public string DecimalSeparator { get => data.DecimalSeparator ?? BaseFormat.NumberDecimalSeparator; set => data.DecimalSeparator = value; }
        public int DecimalDigits { get => data.DecimalDigits; set => data.DecimalDigits = value; }
        public string GroupSeparator { get => data.GroupSeparator ?? BaseFormat.NumberGroupSeparator; set => data.GroupSeparator = value; }
        public int[] GroupSizes { get => data.GroupSizes ?? BaseFormat.NumberGroupSizes; set => data.GroupSizes = value; }
        public string NegativeSign { get => data.NegativeSign ?? BaseFormat.NegativeSign; set => data.NegativeSign = value; }
        public int NegativePattern { get => data.NegativePattern; set => data.NegativePattern = value; }

        protected NumberFormatInfo BaseFormat => Cultures.Get(data.UseSystem, data.Culture).NumberFormat;

        /// <summary>
        /// The culture's number format, with the custom values put over it when custom is chosen.
        /// </summary>
        protected NumberFormatInfo MakeFormat()
        {
            // Cloned because a culture's NumberFormatInfo may be read-only and is shared. The
            // clone is writable, and changing it leaves the culture alone.
            var format = (NumberFormatInfo)BaseFormat.Clone();
            // Without UseCustom the culture's number format is returned unchanged. With it, every
            // custom value replaces the culture's value, and unset strings and group sizes fall
            // back to the culture's own.
            if (data.UseCustom)
            {
                format.NumberDecimalSeparator = DecimalSeparator;
                format.NumberDecimalDigits = DecimalDigits;
                format.NumberGroupSeparator = GroupSeparator;
                format.NumberGroupSizes = GroupSizes;
                format.NegativeSign = NegativeSign;
                // NumberNegativePattern accepts only 0 to 4 and throws ArgumentOutOfRangeException
                // for any other value.
                format.NumberNegativePattern = NegativePattern;
            }
            return format;
        }

        public DataFormatterNumericFormatInfo GetInfo() => new DataFormatterNumericFormatInfo { Format = MakeFormat() };
    }

    public class CurrencyFormatModel : NumericFormatModel
    {
        private readonly CurrencyFormatData currency;

        public CurrencyFormatModel(CurrencyFormatData data) : base(data)
        {
            currency = data;
        }

        public string Symbol { get => currency.Symbol ?? BaseFormat.CurrencySymbol; set => currency.Symbol = value; }
        public int PositivePattern { get => currency.PositivePattern; set => currency.PositivePattern = value; }

        /// <summary>
        /// Hides rather than overrides the base method, so a call through a NumericFormatModel
        /// reference returns numeric info without the currency values.
        /// </summary>
        public new DataFormatterCurrencyFormatInfo GetInfo()
        {
            // MakeFormat has already applied the number settings. The currency fields then take
            // the same separators, digits and grouping, plus the symbol and patterns.
            var format = MakeFormat();
            if (data.UseCustom)
            {
                format.CurrencyDecimalSeparator = DecimalSeparator;
                format.CurrencyDecimalDigits = DecimalDigits;
                format.CurrencyGroupSeparator = GroupSeparator;
                format.CurrencyGroupSizes = GroupSizes;
                format.CurrencySymbol = Symbol;
                format.CurrencyPositivePattern = PositivePattern;
                // The currency negative pattern reuses the number one, since both are read from
                // the same stored value.
                format.CurrencyNegativePattern = NegativePattern;
            }
            return new DataFormatterCurrencyFormatInfo { Format = format };
        }
    }

    public class DateTimeFormatModel
    {
        private readonly DateTimeFormatData data;

        public DateTimeFormatModel(DateTimeFormatData data)
        {
            this.data = data;
        }

        public bool UseSystem { get => data.UseSystem; set => data.UseSystem = value; }
        public CultureInfo Culture { get => Cultures.Get(false, data.Culture); set => data.Culture = Cultures.ToData(value); }
        public string Pattern { get => data.Pattern; set => data.Pattern = value; }

        /// <summary>
        /// Pattern goes through as stored and can be null when it was never set.
        /// </summary>
        public DataFormatterDateTimeFormatInfo GetInfo() => new DataFormatterDateTimeFormatInfo
        {
            Format = Cultures.Get(data.UseSystem, data.Culture).DateTimeFormat,
            Pattern = data.Pattern
        };
    }
}
