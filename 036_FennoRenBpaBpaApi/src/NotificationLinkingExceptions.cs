/*
 * Exceptions for links that are not allowed: a step linking to itself (abstract) and a link to an
 * event step. Both exceptions take a message.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{

    public abstract class SelfLinkingNotAllowedException : ApplicationException
    {
        public SelfLinkingNotAllowedException(string message) : base(message)
        {
        }
    }

    public class ToEventLinkingNotAllowedException : ApplicationException
    {
        public ToEventLinkingNotAllowedException(string message) : base(message)
        {
        }
    }
}
