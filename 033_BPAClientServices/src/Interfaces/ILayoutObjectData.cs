namespace BPAClientServices.Interfaces
{
	using System.Linq;

	/// <summary>
	/// this is a 'mixable' interface for something
	/// that has layout properties that can be applied to the toolbar, or in general,
	/// 'fly out' window, maintained from preferences.
	/// </summary>
	public interface ILayoutObjectData
	{
		/// <summary>
		/// Key under which layout preferences for this window are stored.
		/// </summary>
		string LayoutID { get; }
	}
}
