/*
 * Connection modes; the only member, LegacyConnection, is 0, the enum default.
 */
namespace FennoRen.Bpa.BpaApi
{
    public enum ConnectionModeEnum
    {
        LegacyConnection = 0
    }
}
