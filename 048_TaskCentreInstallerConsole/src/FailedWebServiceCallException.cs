/*
 * Exception for failed licensing web calls, with a message taken from resource strings chosen by
 * error code.
 */
using System;

namespace TaskCentre_Installer_Console
{
    class FailedWebServiceCallException : Exception
    {
        private string _Message;

        public FailedWebServiceCallException(string errorCode)
        {
            // ERR_INVALIDKEY and ERR_EXPIRED get their own resource messages. Any other code,
            // including null, falls back to the generic FailedEULAWebServiceCall text.
            switch (errorCode)
            {
                case "ERR_INVALIDKEY":
                    _Message = Resources1.ERR_INVALIDKEY;
                    break;
                case "ERR_EXPIRED":
                    _Message = Resources1.ERR_EXPIRED;
                    break;
                default:
                    _Message = Resources1.FailedEULAWebServiceCall;
                    break;
            }
        }

        public FailedWebServiceCallException() : base(Resources1.FailedEULAWebServiceCall)
        {

        }

        public override string Message
        {
            get
            {
                return _Message;
            }
        }
    }
}
