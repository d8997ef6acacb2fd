/*
 * A session that also exposes its internal services to internal callers.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using FennoRen.Bpa.BpaApi.Internal;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInternalBpaSession : IBpaSession
    {
        IInternalServices InternalServices { get; }
    }
}
