/*
 * Stores and returns icon objects keyed by global provider GUID.
 */
namespace BPAClientServices.Interfaces
{
	using System;

	public interface IGlobalProvidersIcons
	{
		void Put(Guid guid, object icon);
		object Get(Guid guid);
	}
}
