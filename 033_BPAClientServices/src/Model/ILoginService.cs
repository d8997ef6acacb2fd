/*
 * Logs a user on to a server and returns the session.
 */
namespace BPAClientServices.Model
{
  using FennoRen.Bpa.BpaApi;
  using System.Security;

  public interface ILoginService
  {
    IBpaSession LoginUser(string server, SecureString password, LogonType authMode, bool credentialsEnabled);
  }
}
