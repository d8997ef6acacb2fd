/*
 * Creates sessions by handing the stored provider and cancellation token to a delegate supplied by
 * the caller. The constructors fill one settings object. The fluent setters change that same
 * object and return this same factory, so calls can be chained before NewSession.
 */
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using FennoRen.Bpa.BpaApi.Interfaces;
using System;
using System.Threading;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class BpaSessionFactory : IBpaSessionFactory
    {
        private readonly BpaSessionFactorySettings _factorySettings;

        /// <summary>
        /// A null token becomes CancellationToken.None. A null provider throws
        /// ArgumentNullException at once instead of failing later in NewSession.
        /// </summary>
        public BpaSessionFactory(ITcapiSessionProviderInfo sessionInfoProvider, Func<ITcapiSessionProviderInfo, CancellationToken, IBpaSession> sessionFactory, CancellationToken? cancellationToken = null)
        {
            this._factorySettings = new BpaSessionFactorySettings()
            {
                CancellationToken = cancellationToken ?? CancellationToken.None,
                SessionProvider = sessionInfoProvider ?? throw new ArgumentNullException(nameof(sessionInfoProvider)),
                SessionFactory = sessionFactory
            };
        }

        /// <summary>
        /// The settings instance is kept by reference, so the setters below also change the object
        /// the caller passed in.
        /// </summary>
        public BpaSessionFactory(BpaSessionFactorySettings factorySettings)
        {
            this._factorySettings = factorySettings;
        }

        public IBpaSession NewSession()
        {
            // Reads the token at call time, so each session gets whatever was set last.
            return _factorySettings.SessionFactory(_factorySettings.SessionProvider, _factorySettings.CancellationToken);
        }

        public IBpaSessionFactory SetCancellationToken(CancellationToken cancellationToken)
        {
            // Only sessions created after this call see the new token.
            _factorySettings.CancellationToken = cancellationToken;
            return this;
        }

        public IBpaSessionFactory SetConnectionMode(ConnectionModeEnum connectionMode)
        {
            _factorySettings.ConnectionMode = connectionMode;
            return this;
        }
    }
}
