/*
 * Contract for listing provider registry data found under a path.
 */
namespace BPAClientServices
{
	using System.Collections.Generic;

  using FennoRen.Bpa.BpaApi;

	public interface IRegistryProviders
	{
		IEnumerable<ProviderRegistryData> Enumerate(string path);
	}
}
