/*
 * Two modes, Runtime and Maintenance, for a time grid.
 */
namespace BPAClientServices
{
    public enum TimeGridMode
    {
        Runtime,
        Maintenance
    }
}
