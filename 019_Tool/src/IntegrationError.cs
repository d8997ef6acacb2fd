/*
 * Holds error details as a plain data object and wraps them in an exception, so they can be thrown
 * and later recovered whole. The exception reads every property from the error object it was
 * given, and GetErrorData returns that same instance.
 */
using System;

namespace Tool
{
    public class IntegrationError
    {
        public enum Code
        {
            ConnectionNotFound = 1,
            TaskNotFound = 2,
            FolderNotFound = 3,
            COMException = 99,
            UnhandledException = 100,
        };

        public Code ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorSource { get; set; }
        public string ErrorDescription { get; set; }
    }

    /// <summary>
    /// The default exception used for integration exceptions
    /// </summary>
    public class IntegrationToolException : ApplicationException
    {
        IntegrationError _integrationErrorData;

        public IntegrationToolException(IntegrationError errorData)
        {
            _integrationErrorData = errorData;
        }

        public IntegrationError.Code ErrorCode
        {
            get { return _integrationErrorData.ErrorCode; }
        }

        public string ErrorMessage
        {
            get { return _integrationErrorData.ErrorMessage; }
        }

        /// <summary>
        /// Message returns the description, so handlers that read only Message see the detail text
        /// rather than the short summary in ErrorMessage.
        /// </summary>
        public override string Message
        {
            get { return ErrorDescription; } // It's already a string in our custom object.
        }

        public string ErrorDescription
        {
            get { return _integrationErrorData.ErrorDescription; }
        }

        public string ErrorSource
        {
            get { return _integrationErrorData.ErrorSource; }
        }

        public IntegrationError GetErrorData()
        {
            return _integrationErrorData;
        }

        /// <summary>
        /// Leaves ErrorCode unset, so it keeps the enum default of zero, which matches none of the
        /// named codes. For example, operation "Queue" gives ErrorMessage "Queue operation failed"
        /// and ErrorSource "Queue".
        /// </summary>
        public static IntegrationToolException CreateFromString(string operation, String errorDescription)
        {
            string eMessage = string.Format("{0} operation failed", operation);
            return new IntegrationToolException(new IntegrationError { ErrorMessage = eMessage, ErrorSource = operation, ErrorDescription = errorDescription });
        }
    }
}
