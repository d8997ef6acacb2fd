/*
 * Read-only busy flag; ISystemItem re-declares it with a setter.
 */
namespace BPAClientServices.Interfaces
{
	public interface ISystemIsBusy
	{
		bool IsBusy
		{
			get;
		}
	}	
}
