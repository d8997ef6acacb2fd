/*
 * Adds internal services to the full-product session. They are built once per session from the
 * same container the session uses.
 */
using Autofac;
using FennoRen.Bpa.BpaApi.Internal;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class InternalBpaSession : FullProductBpaSession, IInternalBpaSession
    {
        private readonly IInternalServices _internalServices;

        public InternalBpaSession(IContainer container)
            : base(container)
        {
            // _container is set by the base constructor, which runs first, so it is available
            // here.
            _internalServices = new InternalServicesImpl(this._container);
        }

        IInternalServices IInternalBpaSession.InternalServices => _internalServices;
    }
}
