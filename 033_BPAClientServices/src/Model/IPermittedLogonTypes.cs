/*
 * Two read-only flags telling whether Windows and Product logons are permitted.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public interface IPermittedLogonTypes
    {
        bool HasWindows { get; }

        bool HasProduct { get; }
    }
}
