/*
 * Reports an over-long name; when no message is given it builds one, e.g. Name is too long: 'X'.
 * Maximum length is 50.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    class NameTooLongExceptionImpl : NameTooLongException
    {
        public NameTooLongExceptionImpl(string invalidName, int maxLength, string message = null, Exception inner = null) : base(invalidName, message ?? $"Name is too long: '{invalidName}'. Maximum length is {maxLength}.", inner)
        {
            MaxLength = maxLength;
        }

        public override int MaxLength { get; }
    }
}
