/*
 * Delegate that builds a SystemUser from an API user, a new-user flag and its container.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public delegate SystemUser SystemUserFactory(bool isNew, IUser user, BPAClientServices.Interfaces.ISystemContainerItem container);
}
