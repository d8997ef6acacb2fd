/*
 * Identified item with a settable display name and dynamic API object.
 */
namespace BPAClientServices.Interfaces
{
	using BPAClientServices.Model;

	public interface IAPIItem : ISystemId, ISystemDisplayName
	{
		new string DisplayName { get; set; }
		dynamic APIItem { get; set; }
	}
}
