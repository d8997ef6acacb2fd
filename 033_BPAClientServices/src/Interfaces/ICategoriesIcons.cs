/*
 * Stores and returns icon objects keyed by category name.
 */
namespace BPAClientServices.Interfaces
{
	public interface ICategoriesIcons
	{
		void Put(string name, object icon);
		object Get(string name);
	}
}
