/*
 * Exposes an item's read-only EntryID.
 */
namespace BPAClientServices.Interfaces
{
	using BPAClientServices.Model;

	public interface ISystemId
	{
		EntryID APIID
		{
			get;
		}
	}
}
