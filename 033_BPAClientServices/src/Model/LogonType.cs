/*
 * Logon kinds Internal and Windows, implicitly numbered 0 and 1.
 */
namespace BPAClientServices.Model
{
    public enum LogonType
    {
        Internal,
        Windows
    }
}
