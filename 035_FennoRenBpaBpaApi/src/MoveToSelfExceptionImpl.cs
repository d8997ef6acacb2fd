/*
 * A concrete type with no members of its own over MoveToSelfException.
 */
namespace FennoRen.Bpa.BpaApi
{
    class MoveToSelfExceptionImpl : FennoRen.Bpa.BpaApi.Interfaces.Exceptions.MoveToSelfException
    {
    }
}
