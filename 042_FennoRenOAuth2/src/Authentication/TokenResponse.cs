/*
 * Holds a token endpoint reply, filled by Json.NET from keys matching the field names or by hand
 * from a form-encoded reply; all fields start null, and Expires_in stays the string received.
 */
namespace FennoRen.OAuth2.Authentication {
    public class TokenResponse {
        public string Access_token; // AT

        public string Token_type;

        public string Expires_in; // #

        public string Id_token; // JWT

        public string Refresh_token; // RT
        public string Id;
        public string Instance_Url;
        public string Issued_At;
        public string Scope;
        public string Signature;

        public TokenResponse() {
            Access_token = null;
            Token_type = null;
            Expires_in = null;
            Id_token = null;
            Refresh_token = null;
            Id = null;
            Instance_Url = null;
            Issued_At = null;
            Scope = null;
            Signature = null;
        }
    }
}
