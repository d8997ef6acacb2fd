using System;
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal interface ITcapiSessionProviderInfo 
    {
        /// <summary>
        /// Type that must implement <see cref="ITcapiSessionProvider"/>
        /// </summary>
        Type Provider { get; }

        /// <summary>
        /// Type this should be registered as
        /// </summary>
        Type RegisterAs { get; }
        /// <summary>
        /// Registers the provider's own services before the session itself exists.
        /// </summary>
        void RegisterTypes(ContainerBuilder builder);
        /// <summary>
        /// isInternal picks the session type; a provider may throw for a value it does not support.
        /// </summary>
        Type GetSessionType(bool isInternal);
    }

    internal interface ITcapiSessionData
    {
        bool NoAutoReconnectUI { get; }
    }

    /// <summary>
    /// Functionality for getting a TCAPI session
    /// </summary>
    internal interface ITcapiSessionProvider
    {
        ITCAPISessionDomain GetSession();
    }
}
