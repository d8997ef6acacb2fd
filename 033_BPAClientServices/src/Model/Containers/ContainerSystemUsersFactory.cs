/*
 * Delegate that builds a ContainerSystemUsers wrapper around an API IUsers object.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Containers
{
    public delegate ContainerSystemUsers ContainerSystemUsersFactory(IUsers apiUsers);
}
