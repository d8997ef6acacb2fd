/*
 * Exposes the dual COM interface through which IDispatch and vtable clients sign in, sign out and
 * read the tokens held by an OAuth2Connection.
 */
using System.Runtime.InteropServices;

namespace OAuth2CCW
{
    [ComVisible(true)]
    [Guid("9E5E9EDA-CD32-443C-BD51-1CBBB1FE26B6")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOAuth2Connection
    {
        [DispId(1)]
        Statuses.AuthenticationStatus Authorise(string clientId, string authEndpoint, string tokenEndpoint, string logoutEndpoint, string scopes, string redirectionURL, string loginHint);

        [DispId(2)]
        Statuses.AuthenticationStatus Logout();

        [DispId(3)]
        OAuth2Tokens Tokens();
    }
}
