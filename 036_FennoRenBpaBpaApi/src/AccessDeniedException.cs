/*
 * Exception for a denied operation; it always wraps the SecurityException that caused it.
 */
using System.Security;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class AccessDeniedException : PublicOperationException
    {
        public AccessDeniedException(string message, SecurityException inner) : base(message, inner)
        {

        }
    }
}
