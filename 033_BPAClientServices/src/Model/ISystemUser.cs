/*
 * Exposes one flag telling whether this user may create users.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public interface ISystemUser
    {
        bool CanCreateUsers { get; }
    }
}
