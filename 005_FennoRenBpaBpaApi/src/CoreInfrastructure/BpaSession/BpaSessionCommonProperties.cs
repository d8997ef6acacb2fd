/*
 * Declares an empty internal class with no members or behavior.
 */
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.BpaSession
{
    internal class BpaSessionCommonProperties
    {
    }
}
