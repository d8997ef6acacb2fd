namespace Tool.Controls
{
  /// <summary>
  /// What the step does with a file that fails validation.
  /// </summary>
  public enum FileValidationErrorOptions
  {
    SkipFile,
    Abort
  }
}
