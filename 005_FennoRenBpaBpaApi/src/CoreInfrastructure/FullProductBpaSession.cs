/*
 * Gives the full-product session access to the configuration store, which is resolved from the
 * session's container each time it is read.
 */
using Autofac;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class FullProductBpaSession : BpaSessionBase, IFullProductBpaSession, IFullProductBpaSessionInternals
    {
        public FullProductBpaSession(IContainer container)
            : base(container)
        {
        }

        IStoreMainDomain IFullProductBpaSessionInternals.FullProductConfigStore 
            => _container.Resolve<IStoreMainDomain>();
    }
}
