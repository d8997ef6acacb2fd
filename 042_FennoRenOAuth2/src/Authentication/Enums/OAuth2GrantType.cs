/*
 * Names the OAuth2 grants; only the authorisation code and implicit grants can build an
 * authorisation URL.
 */
namespace FennoRen.OAuth2.Authentication.Enums
{
  public enum OAuth2GrantType
  {
      AuthorisationCodeGrant,
      ImplicitGrant,
      PasswordGrant,
      ClientCredentialGrant,
  }
}

namespace FennoRen.OAuth2.Authentication
{
  /// <summary>
  /// Selects how BrowserForm detects the end of sign-in.
  /// </summary>
  public enum RedirectMethodType
  {
      RedirectOOB,
      RedirectLocalhostPort,
      RedirectURLExtract
  }

  public enum PromptType
  {
      Standard,
      Login,
      None,
      Consent,
      SelectAccount
  };
}
