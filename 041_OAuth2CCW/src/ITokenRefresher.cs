/*
 * Dual COM interface for exchanging a refresh token at a token endpoint for a new token set.
 */
using System.Runtime.InteropServices;

namespace OAuth2CCW
{
    [ComVisible(true)]
    [Guid("464D300C-7CC9-44E1-966C-B664A22940ED")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITokenRefresher
    {
        [DispId(1)]
        OAuth2Tokens RefreshToken(string clientId, string tokenEndpoint, string refreshToken);
    }
}
