using System;

namespace Tool.Exceptions
{
    /// <summary>
    /// Raised when a schema holds an element or attribute of xs:anyType (or no type at all), whose
    /// structure cannot be worked out at design time.
    /// </summary>
    [Serializable]
    public class AnyTypeErrorException : Exception
    {
        public AnyTypeErrorException(string message)
            : base(message)
        {
        }

        protected AnyTypeErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
