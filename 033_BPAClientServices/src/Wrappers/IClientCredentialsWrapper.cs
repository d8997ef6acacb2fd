/*
 * Exposes a WCF client's Windows and username/password credentials.
 */
using System.ServiceModel.Security;

namespace BPAClientServices.Wrappers
{
	public interface IClientCredentialsWrapper
	{
		WindowsClientCredential Windows { get; }
		UserNamePasswordClientCredential UserName { get; }
	}
}
