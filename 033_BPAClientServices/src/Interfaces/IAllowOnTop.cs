namespace BPAClientServices.Interfaces
{
	public interface IAllowOnTop
	{
		/// <summary>
		/// on this view model, for example a toolbar or infotip,
		/// allow it to be top most after user has been through other windows
		/// that claim priority... help out in these situations.
		/// </summary>
		bool AlwaysOnTop { get; }
	}
}
