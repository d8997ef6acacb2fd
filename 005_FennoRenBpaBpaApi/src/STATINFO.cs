/*
 * Status codes numbered implicitly from PENDING 0 through ABORTED 4.
 */
namespace FennoRen.Bpa.BpaApi
{
    public enum STATINFO
    {
        IW_STATUS_PENDING = 0,
        IW_STATUS_PROCESSING,
        IW_STATUS_COMPLETE,
        IW_STATUS_CRASHED,
        IW_STATUS_ABORTED,
    };
}
