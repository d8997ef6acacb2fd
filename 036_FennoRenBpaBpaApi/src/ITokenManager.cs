/*
 * Declares a contract for getting a token per tool Guid, given a refresh delegate, and for storing
 * access and refresh tokens with an expiry.
 */
using System;
using RALVANO.StrongTypes;

namespace FennoRen.Bpa.BpaApi
{
    public interface ITokenManager
    {
        void Initialise();

        TokenInformation GetToken(Guid toolGuid, string clientId, string tokenEndpoint, string accessTokenId, string refreshToken, RefreshTokenDelegate refreshTokenDelegate);
        bool SetToken(Guid toolGuid, string connectionId, string accessToken, string refreshToken, DateTime accessTokenExpiry);
    }
}
