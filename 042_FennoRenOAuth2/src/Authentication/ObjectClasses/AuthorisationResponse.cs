/*
 * Holds the result of the browser step; every field defaults to null, which is how an abandoned or
 * mismatched sign-in is reported.
 */
namespace FennoRen.OAuth2.Authentication.ObjectClasses
{
    public class AuthorisationResponse
    {
        public string AuthorisationCode;

        public string AccessToken;

        public string StateInfo;

        public AuthorisationResponse(string authorisationCode = null, string accessToken = null, string stateInfo = null)
        {
            AuthorisationCode = authorisationCode;
            AccessToken = accessToken;
            StateInfo = stateInfo;
        }
    }
}
