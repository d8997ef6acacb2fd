/*
 * Exception whose message is always the InvalidArgumentsFormat resource text.
 */
using System;

namespace TaskCentre_Installer_Console.Exceptions
{
    public class InvalidArgumentsFormatException : Exception
    {
        public InvalidArgumentsFormatException() : base(Resources1.InvalidArgumentsFormat)
        {
        }
    }
}
