/*
 * Combines the session-domain, context and extended-access interfaces into one session type.
 */
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal interface ITksxTCAPISession : ITCAPISessionDomain, ITCAPIContext, ITCAPIExtendedAccess {
    }
}
