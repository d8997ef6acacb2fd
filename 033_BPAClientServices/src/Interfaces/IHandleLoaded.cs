/*
 * Gives an object a parameterless Loaded callback to implement.
 */
namespace BPAClientServices.Interfaces
{
	public interface IHandleLoaded
	{
		void Loaded();
	}
}
