/*
 * Exposes a settable flag saying whether an item is editable.
 */
namespace BPAClientServices.Interfaces
{
	public interface IEditableItem
	{
		bool IsEditable { get; set; }
	}
}
