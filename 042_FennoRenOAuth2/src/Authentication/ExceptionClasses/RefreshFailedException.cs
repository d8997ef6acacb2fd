/*
 * Thrown by both token requests when the endpoint's error body parses as JSON; ErrorResponse holds
 * that parse and stays null with the two-argument constructor.
 */
namespace FennoRen.OAuth2.Authentication.ExceptionClasses
{
    using FennoRen.OAuth2.Authentication.ObjectClasses;
    using System;

    public class RefreshFailedException : ApplicationException
    {
        public ErrorResponse ErrorResponse { get; set; }

        public RefreshFailedException(string message, ErrorResponse errorResponse, Exception innerException)
                                : base(message, innerException)
        {
            ErrorResponse = errorResponse;
        }

        public RefreshFailedException(string message, Exception innerException)
                                : base(message, innerException)
        {

        }
    }
}
