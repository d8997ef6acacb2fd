/*
 * Declares a factory delegate with no parameters that produces a new TCAPI session object.
 */
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal delegate ITksxTCAPISession TksxTCAPISessionFactory();
}
