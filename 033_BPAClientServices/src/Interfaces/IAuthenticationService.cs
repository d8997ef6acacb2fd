/*
 * Contract for logging on to a server with Windows or BPA credentials, reading back the session
 * and updating the password.
 */
namespace BPAClientServices.Interfaces
{
	using System.Security;

  using FennoRen.Bpa.BpaApi;

	/// <summary>
	/// abstract authentication service.
	/// </summary>
	public interface IAuthenticationService
	{
		void LoginWindows(string server, string user, string password, string domain);

		void LoginBPA(string server, string user, string password);
    
		IBpaSession GetSession();

		void UpdatePassword(SecureString password);
	}
}
