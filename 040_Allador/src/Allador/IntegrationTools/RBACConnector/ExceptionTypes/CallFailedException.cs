/*
 * Marker exception that carries no data and is built only with an empty constructor.
 */
using System;

namespace Allador.IntegrationTools.RBACConnector.ExceptionTypes
{
    internal class CallFailedException : ApplicationException
    {
        public CallFailedException() { }
    }
}
