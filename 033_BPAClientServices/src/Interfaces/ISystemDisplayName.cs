/*
 * Read-only display name shared by system items.
 */
namespace BPAClientServices.Interfaces
{
	public interface ISystemDisplayName
	{
		string DisplayName { get; }
	}
}
