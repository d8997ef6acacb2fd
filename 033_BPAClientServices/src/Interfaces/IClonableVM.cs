/*
 * View model that can clone itself and hold the cloned item.
 */
namespace BPAClientServices.Interfaces
{
	public interface IClonableVM
	{
		ISystemItem Clone();
		ISystemItem ClonedVM { get; set; }
	}
}
