/*
 * Lets a docked object selector be moved to another host.
 */
namespace BPAClientServices.Interfaces
{
	using IWTYPESLib;

	public interface IDockedObjectSelector
	{
		void ChangeHost(IObjectSelectorHost pHost);
	}
}
