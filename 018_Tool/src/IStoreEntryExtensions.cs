/*
 * Reads and writes two settings on an IStoreEntry through named fields. The validation-error
 * option is always written to the newer field. When that field is missing on read, the value is
 * derived from the older StepFailOptions field.
 */
using RALVANO.StrongTypes;

using Tool.Controls;

namespace Tool
{
  internal static class IStoreEntryExtensions
  {
    private const string StepFailValidOptionV2Field = "StepFailValidOptionV2";

    private const string StepVailValidOptionV1Field = "StepFailValidOption";
    private const string StepValidateAllField = "ValidateAll";

    public static void SetFileValidationErrorOptions(this IStoreEntry entry, FileValidationErrorOptions options)
    {
      entry.SetField(StepFailValidOptionV2Field, options);
    }

    public static FileValidationErrorOptions GetFileValidationErrorOptions(this IStoreEntry entry)
    {
      try
      {
        return (FileValidationErrorOptions)entry.GetField(StepFailValidOptionV2Field);
      }
      catch (FieldNotFoundException)
      {
        // Legacy mapping: eskip becomes SkipFile and every other value becomes Abort. If the older
        // field is also missing, this GetField call throws FieldNotFoundException to the caller.
        if ((StepFailOptions)entry.GetField(StepVailValidOptionV1Field) == StepFailOptions.eskip)
          return FileValidationErrorOptions.SkipFile;
        else
          return FileValidationErrorOptions.Abort;
      }
    }

    public static void SetValidateAll(this IStoreEntry entry, bool value)
    {
      entry.SetField(StepValidateAllField, value);
    }

    public static bool GetValidateAll(this IStoreEntry entry)
    {
      try
      {
        return (bool)entry.GetField(StepValidateAllField);
      }
      catch (FieldNotFoundException)
      {
        // Entries saved without this field read as false, so validate-all stays off unless
        // SetValidateAll was called.
        return false;
      }
    }
  }
}
