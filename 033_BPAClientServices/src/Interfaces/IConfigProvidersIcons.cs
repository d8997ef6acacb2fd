/*
 * Stores and returns icon objects keyed by configuration provider GUID.
 */
namespace BPAClientServices.Interfaces
{
	using System;

	public interface IConfigProvidersIcons
	{
		void Put(Guid guid, object icon);
		object Get(Guid guid);
	}
}
