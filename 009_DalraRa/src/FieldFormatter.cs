/*
 * Turns raw field values into display values. Create reads the format kind and builds one of four
 * formatters. Each formatter converts the incoming value with Convert.ChangeType to the type its
 * DataFormatter call expects, then formats it. A value that cannot be converted throws, and the
 * caller decides how to handle that failure.
 */
using System;
using MelvitoData;
using MinoFen;
using DrasaFen;
using Microsoft.AspNetCore.Html;

namespace DalraRa
{
  public abstract class FieldFormatter
  {
    public abstract object Format(object value);

    public static FieldFormatter Create(FieldFormatData format)
    {
      // The model wraps the format data and exposes settings per kind, and only the one matching
      // Kind is read.
      var model = new FieldFormatModel(format);
      switch (format.Kind)
      {
      case FieldFormatKind.Text:
        return new TextFieldFormatter(model.Text.GetInfo());
      case FieldFormatKind.Numeric:
        return new NumericFieldFormatter(model.Numeric.GetInfo());
      case FieldFormatKind.DateTime:
        return new DateTimeFieldFormatter(model.DateTime.GetInfo());
      case FieldFormatKind.Currency:
        return new CurrencyFieldFormatter(model.Currency.GetInfo());
      default:
        // Any kind other than the four handled here throws, so an unsupported format fails when
        // the formatter is created.
        throw new ArgumentOutOfRangeException("Kind");
      }
    }
  }

  public class TextFieldFormatter : FieldFormatter
  {
    readonly DataFormatterTextFormatInfo info;

    public TextFieldFormatter(DataFormatterTextFormatInfo info)
    {
      this.info = info;
    }

    public override object Format(object value)
    {
      var converted = DataFormatter.Format((string) Convert.ChangeType(value, typeof(string)), info);
      // A raw text format is wrapped in HtmlString so that HTML rendering writes it without
      // encoding, while other text stays a plain string that gets encoded.
      if (info.Raw)
      {
        return new HtmlString(converted);
      }
      else
      {
        return converted;
      }
    }
  }

  public class NumericFieldFormatter : FieldFormatter
  {
    readonly DataFormatterNumericFormatInfo info;

    public NumericFieldFormatter(DataFormatterNumericFormatInfo info)
    {
      this.info = info;
    }

    public override object Format(object value)
    {
      // Convert.ChangeType throws on null here because decimal is a value type, and the same holds
      // for the currency and date formatters.
      return DataFormatter.FormatNumber((decimal) Convert.ChangeType(value, typeof(decimal)), info);
    }
  }

  public class CurrencyFieldFormatter : FieldFormatter
  {
    readonly DataFormatterCurrencyFormatInfo info;

    public CurrencyFieldFormatter(DataFormatterCurrencyFormatInfo info)
    {
      this.info = info;
    }

    public override object Format(object value)
    {
      return DataFormatter.FormatCurrency((decimal) Convert.ChangeType(value, typeof(decimal)), info);
    }
  }

  public class DateTimeFieldFormatter : FieldFormatter
  {
    readonly DataFormatterDateTimeFormatInfo info;

    public DateTimeFieldFormatter(DataFormatterDateTimeFormatInfo info)
    {
      this.info = info;
    }

    public override object Format(object value)
    {
      return DataFormatter.Format((DateTime) Convert.ChangeType(value, typeof(DateTime)), info);
    }
  }
}
