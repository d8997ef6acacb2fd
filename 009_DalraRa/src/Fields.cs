/*
 * Looks up fields by name, gets each raw value from a supplied resolver and formats it with a
 * formatter built once per field at construction. A failure in either step goes through the
 * field's error mode. Embed logs the error and returns the unformatted raw value, while Fail
 * throws a wrapped exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelvitoData;

namespace DalraRa
{
  public class Fields
  {
    class FieldItem
    {
      public readonly FieldModel Model;
      public readonly FieldFormatter Formatter;

      public FieldItem(FieldModel model, FieldFormatter formatter)
      {
        this.Model = model;
        this.Formatter = formatter;
      }
    }

    readonly Dictionary<string, FieldItem> map;
    readonly Func<FieldData, object> resolver;
    readonly Action<Exception> logger;

    public Fields(IEnumerable<FieldModel> fields, Func<FieldData, object> resolver, Action<Exception> logger)
    {
      // Field names must be unique or ToDictionary throws. All formatters are created here, so an
      // unsupported format kind makes construction fail.
      this.map = fields.ToDictionary(
        e => e.Data.Name,
        e => new FieldItem(e, FieldFormatter.Create(e.Data.Format))
      );
      this.resolver = resolver;
      this.logger = logger;
    }

    public object GetValue(string name)
    {
      FieldItem field;
      if (!map.TryGetValue(name, out field))
      {
        throw new Exception("Could not find field: " + name);
      }
      // Declared outside the try so the catch can return whatever the resolver produced, which is
      // still null if the resolver itself threw.
      object raw = null;
      try
      {
        raw = resolver(field.Model.Data);
        return field.Formatter.Format(raw);
      }
      catch (Exception ex)
      {
        return HandleFieldError(name, raw, ex, field.Model.Data.ErrorMode, logger);
      }
    }

    public static object HandleFieldError(string name, object raw, Exception innerEx, FieldErrorMode mode, Action<Exception> logError)
    {
      var ex = new Exception("Failed to format field: " + name + " - " + innerEx.Message, innerEx);
      switch (mode)
      {
        case FieldErrorMode.Embed:
          // The logger is optional, and without one the error is dropped and only raw is returned.
          if (logError != null)
          {
            logError.Invoke(ex);
          }
          return raw;
        case FieldErrorMode.Fail:
          throw ex;
        default:
          throw new ArgumentOutOfRangeException("mode");
      }
    }
  }
}
