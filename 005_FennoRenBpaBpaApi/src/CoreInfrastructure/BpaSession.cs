/*
 * Declares the delegates that create sessions: one takes no arguments and returns an IBpaSession,
 * the other builds an IInternalBpaSession from a session provider description and a cancellation
 * token.
 */
using Autofac;

using System;
using System.Threading;
using FennoRen.Bpa.BpaApi.Internal;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal delegate IBpaSession BpaSessionBuilder();
}
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    using System;
    using System.Threading;

    using Autofac;

    using FennoRen.Bpa.BpaApi.Internal;
    using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;

    /// <summary>
    /// containerCustomization defaults to null, so callers can leave it out; its type lets it act
    /// on an Autofac IContainer.
    /// </summary>
    internal delegate IInternalBpaSession InternalBpaSessionBuilderFactory(ITcapiSessionProviderInfo provider, CancellationToken cancellationToken, Action<IContainer> containerCustomization = null);
}
