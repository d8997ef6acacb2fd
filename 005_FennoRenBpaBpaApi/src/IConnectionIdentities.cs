/*
 * Interface holding a connection's settable display name and GUID identifier.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IConnectionIdentities
    {
        string DisplayName { get; set; }
        System.Guid InternalGlobalIdentifier { get; set; }
    }
}
