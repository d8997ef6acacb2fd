/*
 * Declares a factory delegate with no parameters that yields a client connector instance.
 */
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal delegate ITksxClientConnector TksxClientConnectorFactory();
}
