/*
 * Saves and reloads login settings: server, authentication mode, default and credentials flags,
 * with the password loaded as passwordEnc.
 */
namespace BPAClientServices.Model
{
	using System.Security;

	public interface ILoginCredentialsCache
	{
		void Update(SecureString pwd, LogonType mode, string server, bool specifyCredentials, bool setDefault);
	  void Load(out LogonType authMode, out string server, out bool setDefault, out string passwordEnc, out bool specifyCredentials);
	}
}
