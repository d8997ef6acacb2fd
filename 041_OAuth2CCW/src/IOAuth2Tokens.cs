/*
 * Dual COM interface exposing an access token, its expiry and a refresh token, all readable and
 * writable by COM clients.
 */
using System;
using System.Runtime.InteropServices;

namespace OAuth2CCW
{
    [ComVisible(true)]
    [Guid("913E8D23-70EA-454D-ADC7-16FEDABD3C91")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOAuth2Tokens
    {
        [DispId(1)]
        string AccessToken { get; set; }

        [DispId(2)]
        DateTime AccessTokenExpiry { get; set; }

        [DispId(3)]
        string RefreshToken { get; set; }
    }
}
