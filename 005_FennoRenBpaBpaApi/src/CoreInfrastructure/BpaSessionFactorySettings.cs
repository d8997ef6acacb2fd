using System;
using System.Threading;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    /// <summary>
    /// What a session factory needs to make a session: where the session comes from, the
    /// function that builds it, and the cancellation token handed to it.
    /// </summary>
    internal class BpaSessionFactorySettings
    {
        public ITcapiSessionProviderInfo SessionProvider { get; set; }
        public ConnectionModeEnum ConnectionMode { get; set; }
        public Func<ITcapiSessionProviderInfo, CancellationToken, IBpaSession> SessionFactory { get; set; }
        public CancellationToken CancellationToken { get; set; }
    }
}
