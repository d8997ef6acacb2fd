/*
 * Single-method contract for anything that can be configured.
 */
namespace BPAClientServices.Interfaces
{
	public interface IConfigurationItem
	{
		void Configure();
	}
}
