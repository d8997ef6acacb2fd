/*
 * An exception that carries a tool's name and Guid and gives value equality over those two
 * properties, with a matching hash code; its constructors pass the message and inner exception on
 * to ApplicationException.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class ToolMissingException : ApplicationException, IEquatable<ToolMissingException>
    {
        public ToolMissingException()
        {
        }

        public ToolMissingException(string message) : base(message)
        {
        }

        public ToolMissingException(string message, Exception inner) : base(message, inner)
        {
        }

        public string ToolName { get; set; }
        public Guid ToolGuid { get; set; }

        public bool Equals(ToolMissingException other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // string.Equals treats two null names as equal, so two instances with null names and
            // the same Guid compare equal.
            return ToolGuid.Equals(other.ToolGuid) && string.Equals(ToolName, other.ToolName);
        }

        public override int GetHashCode()
        {
            var hashToolName = ToolName == null ? 0 : ToolName.GetHashCode();
            var hashToolGuid = ToolGuid.GetHashCode();
            // XOR of both hashes; a null name contributes 0, so the result is then just the Guid's
            // hash.
            return hashToolName ^ hashToolGuid;
        }
    }
}
