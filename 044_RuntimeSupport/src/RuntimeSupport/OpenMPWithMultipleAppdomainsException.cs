/*
 * Serializable exception with no members of its own: a default constructor and the protected
 * constructor that deserialization uses to rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace RuntimeSupport
{
	[Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
    }
}
