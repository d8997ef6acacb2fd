namespace BPAClientServices.Interfaces
{
  /// <summary>
  /// Returns true when the object is valid.
  /// </summary>
  public interface ISupportsValidation
  {
    /// <summary>
    /// validate - true = ok
    /// </summary>
    /// <returns></returns>
    bool IsValid();
  }
}
