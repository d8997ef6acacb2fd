namespace BPAClientServices.Interfaces
{
	using System.Linq;

	public interface ILockableItem
	{
		/// <summary>
		/// locked work in progress from another instance of this app, say get the other lock info.
		/// </summary>
		bool IsOpened { get; }

		/// <summary>
		/// Text describing who holds the lock, shown when IsOpened is true.
		/// </summary>
		string GetLockInfoMessage();
	}
}
