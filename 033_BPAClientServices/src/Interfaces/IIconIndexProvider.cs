namespace BPAClientServices.Interfaces
{
  /// <summary>
  /// Implement this for the window icon
  /// </summary>
  public interface IIconIndexProvider
  {
    /// <summary>
    /// Index of the icon shown for the window.
    /// </summary>
    int IconIndex { get; }
  }
}
