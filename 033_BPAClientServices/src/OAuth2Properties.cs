/*
 * Fixed OAuth2 settings that SystemOptionsSmtpModel.Authorise passes to the sign-in: client ID,
 * authorize, token and logout endpoints, redirect address, and a space-separated scope list asking
 * for offline access plus IMAP and SMTP send rights.
 */
namespace BPAClientServices
{
    public static class OAuth2Properties
    {
        public const string Scopes = "offline_access https://outlook.office.com/IMAP.AccessAsUser.All https://outlook.office.com/SMTP.Send";
        public const string AuthEndpoint = "https://login.microsoftonline.com/organizations/oauth2/v2.0/authorize";
        public const string TokenEndpoint = "https://login.microsoftonline.com/organizations/oauth2/v2.0/token";
        public const string LogoutEndpoint = "https://login.microsoftonline.com/organizations/oauth2/v2.0/logout";
        public const string ClientID = "YOUR_CLIENT_ID";
        public const string RedirectionURL = "https://login.microsoftonline.com/common/oauth2/nativeclient";
    }
}
