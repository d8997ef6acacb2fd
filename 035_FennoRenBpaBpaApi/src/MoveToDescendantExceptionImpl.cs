/*
 * A concrete type with no members of its own over MoveToDescendantException.
 */
namespace FennoRen.Bpa.BpaApi
{
    public class MoveToDescendantExceptionImpl : MoveToDescendantException
    {
    }
}
