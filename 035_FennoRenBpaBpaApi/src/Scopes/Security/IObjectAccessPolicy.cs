/*
 * Declares an empty internal class that has no members and no behavior.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Security
{
    class IObjectAccessPolicy
    {
    }
}
