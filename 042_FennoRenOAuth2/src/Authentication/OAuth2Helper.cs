/*
 * Runs the OAuth2 authorisation code and implicit flows for a desktop client: it builds the
 * authorisation URL, shows it in a BrowserForm, checks that the returned state matches a fresh
 * random value, and then posts form-encoded requests to the token endpoint. All settings come from
 * the constructor and stay fixed except the redirect URI, which the localhost redirect method
 * replaces with the address the callback host actually listens on. That replaced value is also
 * sent in the later code exchange, so DoBrowserAuthorisation must run on the same instance before
 * RequestNewAccessToken. Token endpoint failures surface as RefreshFailedException when the error
 * body is JSON, and as ApplicationException otherwise.
 */
namespace FennoRen.OAuth2.Authentication
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Net;
  using System.Net.Mime;
  using System.Security.Cryptography;
  using System.Text;
  using System.Web;
  using System.Windows.Forms;
  using FennoRen.OAuth2.Authentication.Enums;
  using FennoRen.OAuth2.Authentication.ExceptionClasses;
  using FennoRen.OAuth2.Authentication.ObjectClasses;
  using Newtonsoft.Json;

  public class OAuth2Helper
  {
      #region Variables

      private readonly string _clientId;

      private readonly string _clientSecret;

      private readonly string _authorisationEndpoint;

      private readonly string _tokenEndpoint;

      private readonly string _scopes;
      private readonly string _resource;
      /// <summary>
      /// Left writable because the localhost redirect method overwrites it with the formatted
      /// callback address.
      /// </summary>
      private string _redirectUri;

      private readonly RedirectMethodType _redirectMethod;

      private readonly PromptType _prompt;

      private readonly OAuth2GrantType _grantType;

      #endregion

      #region Constructor

      public OAuth2Helper(string clientId, string authorisationEndpoint, string tokenEndpoint, string resource, string scopes, string clientSecret, string redirectUri, RedirectMethodType redirectMethod, OAuth2GrantType grantType, PromptType prompt)
      {
          _clientId = clientId;
          _authorisationEndpoint = authorisationEndpoint;
          _tokenEndpoint = tokenEndpoint;
          _resource = resource;
          _scopes = scopes;
          _clientSecret = clientSecret;
          _redirectUri = redirectUri;
          _redirectMethod = redirectMethod;
          _grantType = grantType;
          _prompt = prompt;
      }

      #endregion

      /// <summary>
      /// Appended unencoded to the authorisation URL when not empty.
      /// </summary>
      public string LoginHint { get; set; }

      /// <summary>
      /// Shows the logout page in a browser form with default settings, whose redirect method is
      /// out-of-band, so the form closes on a page titled with the success prefix or when the user
      /// closes it.
      /// </summary>
      public static void LogOut(string logoutEndpoint, string clientId)
      {
          var logOutUrl = logoutEndpoint + "?client_id=" + clientId;
          var browserForm = new BrowserForm { Url = logOutUrl };
          browserForm.ShowDialog();
      }

      /// <summary>
      /// Blocks until the user finishes or closes the browser window. The result carries the code,
      /// token and state only if the state read back equals the one sent; otherwise every field is
      /// null, including when the window was closed before any result arrived and the state is
      /// still null.
      /// </summary>
      public AuthorisationResponse DoBrowserAuthorisation()
      {
          var browserForm = new BrowserForm { RedirectMethod = _redirectMethod, GrantType = _grantType };
          var stateInfo = CreateStateInfo();

          if (_redirectMethod == RedirectMethodType.RedirectLocalhostPort)
          {
              // RedirectUri must be set before the host is opened, because the host address is
              // formatted from it.
              browserForm.RedirectUri = _redirectUri;

              var uri = browserForm.SetupCallbackHttpHost();

              // The host's actual address goes into the request and replaces the stored redirect
              // URI.
              browserForm.Url = GetAuthorisationURL(stateInfo, uri);
          }
          else
          {
              browserForm.RedirectUri = _redirectUri;

              browserForm.Url = GetAuthorisationURL(stateInfo);
          }

          browserForm.ShowDialog();

          if (!string.Equals(browserForm.StateInfo, stateInfo, StringComparison.Ordinal))
          {
              return new AuthorisationResponse();
          }

          return new AuthorisationResponse(browserForm.AuthorisationCode, browserForm.AccessToken, browserForm.StateInfo);
      }

      /// <summary>
      /// Turns 32 random bytes into 64 uppercase hex characters: BitConverter gives pairs like
      /// 3F-A0-..., and removing the dashes leaves only hex digits, so the value needs no URL
      /// encoding.
      /// </summary>
      private static string CreateStateInfo()
      {
          var bytes = new byte[32];
          using (var rng = RandomNumberGenerator.Create())
          {
              rng.GetBytes(bytes);
          }
          return BitConverter.ToString(bytes).Replace("-", string.Empty);
      }

      /// <summary>
      /// Exchanges an authorisation code for tokens with a body like
      /// code=...&amp;client_id=...&amp;redirect_uri=...&amp;grant_type=authorization_code, adding
      /// client_secret and resource only when they are set.
      /// </summary>
      public TokenResponse RequestNewAccessToken(string authorisationCode)
      {
          var authBody = new List<string>();
          var grantType = "authorization_code";

          // use HttpWebRequest instead of HttpClient to match both dotNet45 and dotNetCore.
          var webRequest = WebRequest.Create(_tokenEndpoint.ToString()) as HttpWebRequest;

          if (webRequest is null)
          {
              throw new ApplicationException("Object is not an HttpWebRequest object");
          }

          webRequest.Method = "POST";
          webRequest.ContentType = "application/x-www-form-urlencoded";

          var encoding = new UTF8Encoding();

          // Opening the request stream starts the request, so Method and ContentType have to be
          // set before this call.
          var requestStream = webRequest.GetRequestStream();

          authBody.Add("code=" + HttpUtility.UrlEncode(authorisationCode));
          authBody.Add("client_id=" + HttpUtility.UrlEncode(_clientId));

          if (!string.IsNullOrEmpty(_clientSecret))
          {
              authBody.Add("client_secret=" + HttpUtility.UrlEncode(_clientSecret));
          }

          if (!string.IsNullOrEmpty(_resource))
          {
              authBody.Add("resource=" + HttpUtility.UrlEncode(_resource));
          }

          // The token endpoint expects the same redirect URI as the authorisation request, which
          // is why the localhost path stores the host address in _redirectUri.
          authBody.Add("redirect_uri=" + HttpUtility.UrlEncode(_redirectUri));
          authBody.Add("grant_type=" + grantType);

          var authRequest = encoding.GetBytes(string.Join("&", authBody));

          requestStream.Write(authRequest, 0, authRequest.Length);
          requestStream.Close();

          HttpWebResponse webResponse;

          try
          {
              webResponse = webRequest.GetResponse() as HttpWebResponse;

              if (webResponse is null)
              {
                  throw new ApplicationException("Object is not an HttpWebResponseObject");
              }
          }
          catch (WebException webException)
          {
              // HTTP error statuses arrive as a WebException carrying the server response, whose
              // body is read here as text.
              string errorText;
              using (var errorResponse = webException.Response)
              using (var errorStream = errorResponse.GetResponseStream())
              {
                  errorText = new StreamReader(errorStream).ReadToEnd();
              }

              // A body that parses as JSON becomes a RefreshFailedException carrying the parsed
              // error. The inner catch rethrows it unchanged so the catch-all below does not wrap
              // it, and a body that fails to parse is wrapped with its raw text instead.
              try
              {
                  // Parse to ErrorResult and throw RefreshFailedException
                  var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(errorText);
                  throw new RefreshFailedException("An error occurred while requesting a new access token", errorResponse, webException);
              }
              catch (RefreshFailedException)
              {
                  throw;
              }
              catch
              {
                  // If the error is not from the webserver
                  throw new ApplicationException($"An error occurred while requesting a new access token {errorText}", webException);
              }
          }
          catch (Exception exception)
          {
              // Any other failure, including the null-response check above, is wrapped in an
              // ApplicationException with the original as the inner exception.
              throw new ApplicationException("An error occurred while requesting a new access token", exception);
          }

          using (webResponse)
          using (var responseStream = webResponse.GetResponseStream())
          {
              var responseText = new StreamReader(responseStream).ReadToEnd();

              // Check to see what content type the token request responded with
              var contentType = new ContentType(webResponse.ContentType);

              // ContentType parses the header and drops its parameters, so application/json;
              // charset=utf-8 still matches on MediaType.
              if (contentType.MediaType == "application/json")
              {
                  return JsonConvert.DeserializeObject<TokenResponse>(responseText);
              }
              else if (contentType.MediaType == "text/plain")
              {
                  // Plain-text replies are treated as form-encoded key=value pairs.
                  return TokenStringToTokenResponse(responseText);
              }
              else
              {
                  throw new ApplicationException("The returned content was not in the expected format (JSON or Plain Text)");
              }
          }
      }

      /// <summary>
      /// Uses the same request and error handling as RequestNewAccessToken but with the
      /// refresh_token grant; no redirect URI or resource is sent, and only a JSON reply is
      /// accepted.
      /// </summary>
      public TokenResponse RefreshAccessToken(string refreshToken)
      {
          var authBody = new List<string>();
          var grantType = "refresh_token";

          // use HttpWebRequest instead of HttpClient to match both dotNet45 and dotNetCore.
          var webRequest = WebRequest.Create(_tokenEndpoint.ToString()) as HttpWebRequest;

          if (webRequest is null)
          {
              throw new ApplicationException("Object is not an HttpWebRequest object");
          }

          webRequest.Method = "POST";
          webRequest.ContentType = "application/x-www-form-urlencoded";

          var encoding = new UTF8Encoding();

          var requestStream = webRequest.GetRequestStream();

          authBody.Add("refresh_token=" + HttpUtility.UrlEncode(refreshToken));
          authBody.Add("client_id=" + HttpUtility.UrlEncode(_clientId));

          if (!string.IsNullOrEmpty(_clientSecret))
          {
              authBody.Add("client_secret=" + HttpUtility.UrlEncode(_clientSecret));
          }

          authBody.Add("grant_type=" + grantType);

          var authRequest = encoding.GetBytes(string.Join("&", authBody));

          requestStream.Write(authRequest, 0, authRequest.Length);
          requestStream.Close();

          HttpWebResponse webResponse;

          try
          {
              webResponse = webRequest.GetResponse() as HttpWebResponse;

              if (webResponse is null)
              {
                  throw new ApplicationException("Object is not an HttpWebResponseObject");
              }
          }
          catch (WebException webException)
          {
              string errorText;
              using (var errorResponse = webException.Response)
              using (var errorStream = errorResponse.GetResponseStream())
              {
                  errorText = new StreamReader(errorStream).ReadToEnd();
              }

              try
              {
                  // Parse to ErrorResult and throw RefreshFailedException
                  var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(errorText);
                  throw new RefreshFailedException("An error occurred while refreshing the access token", errorResponse, webException);
              }
              catch (RefreshFailedException)
              {
                  throw;
              }
              catch
              {
                  // If the error is not from the webserver
                  throw new ApplicationException($"An error occurred while refreshing the access token {errorText}", webException);
              }
          }
          catch (Exception exception)
          {
              throw new ApplicationException("An error occurred while refreshing the access token", exception);
          }

          using (webResponse)
          using (var responseStream = webResponse.GetResponseStream())
          {
              var responseText = new StreamReader(responseStream).ReadToEnd();

              // Check to see what content type the token request responded with
              var contentType = new ContentType(webResponse.ContentType);

              if (contentType.MediaType == "application/json")
              {
                  return JsonConvert.DeserializeObject<TokenResponse>(responseText);
              }
              else
              {
                  throw new ApplicationException("The returned content was not in the expected format (JSON)");
              }
          }
      }

      /// <summary>
      /// Parses a form-encoded reply such as access_token=a&amp;expires=3600 into Access_token a
      /// and Expires_in 3600. The lifetime is read from the key expires, and keys that are absent
      /// leave their fields null.
      /// </summary>
      private TokenResponse TokenStringToTokenResponse(string tokenresponseString)
      {
          var tokenResponse = HttpUtility.ParseQueryString(tokenresponseString);

          //Override default mapping for token response

          return new TokenResponse
          {
              Access_token = tokenResponse["access_token"],
              Token_type = tokenResponse["token_type"],
              Expires_in = tokenResponse["expires"],
              Id_token = tokenResponse["id_token"],
              Refresh_token = tokenResponse["refresh_token"],
          };
      }

      /// <summary>
      /// Records the callback host address as the redirect URI for this request and for the later
      /// token exchange.
      /// </summary>
      private string GetAuthorisationURL(string stateInfo, string redirectUri)
      {
          _redirectUri = redirectUri;

          return GetAuthorisationURL(stateInfo);
      }

      /// <summary>
      /// Builds endpoint?client_id=...&amp;state=...&amp;redirect_uri=...&amp;response_type=...,
      /// adding scope, resource, prompt and login_hint when they are set; only scope, resource and
      /// redirect_uri are URL-encoded.
      /// </summary>
      private string GetAuthorisationURL(string stateInfo)
      {
          var authBody = new List<string>();
          string grantResponseType;

          switch (_grantType)
          {
              case OAuth2GrantType.AuthorisationCodeGrant:
                  grantResponseType = "code";
                  break;
              case OAuth2GrantType.ImplicitGrant:
                  grantResponseType = "token";
                  break;
              // Password and client credential grants never use a browser, so asking for their URL
              // is an error.
              default:
                  throw new InvalidOperationException("The Grant Type specified does not use an Authorisation URL");
          }

          authBody.Add("client_id=" + _clientId);
          authBody.Add("state=" + stateInfo);

          if (!string.IsNullOrEmpty(_scopes))
          {
              authBody.Add("scope=" + HttpUtility.UrlEncode(_scopes));
          }

          if (!string.IsNullOrEmpty(_resource))
          {
              authBody.Add("resource=" + HttpUtility.UrlEncode(_resource));
          }

          authBody.Add("redirect_uri=" + HttpUtility.UrlEncode(_redirectUri));
          authBody.Add("response_type=" + grantResponseType);

          // Standard adds no prompt parameter, which leaves the choice to the provider.
          switch (_prompt)
          {
              case PromptType.Login:
                  authBody.Add("prompt=login");
                  break;
              case PromptType.None:
                  authBody.Add("prompt=none");
                  break;
              case PromptType.Consent:
                  authBody.Add("prompt=consent");
                  break;
              case PromptType.SelectAccount:
                  authBody.Add("prompt=select_account");
                  break;
          }

          if (!string.IsNullOrEmpty(LoginHint))
          {
              authBody.Add("login_hint=" + LoginHint);
          }

          return _authorisationEndpoint + "?" + string.Join("&", authBody);
      }


  }
}
