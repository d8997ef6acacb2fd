namespace BPAClientServices.Interfaces
{
	/// <summary>
	/// public interface for a non standard (static data) config object.
	/// </summary>
	public interface IConfigurableSubitem : IConfigurableItemCommands
	{
		/// <summary>
		/// Closes the subitem without going through the close command.
		/// </summary>
		void Close();
	}
}
