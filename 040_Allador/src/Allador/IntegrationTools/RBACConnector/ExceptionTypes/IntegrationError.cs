/*
 * Plain data holder for one integration failure: a Code value plus message, source and description
 * strings, all settable. IntegrationToolException wraps an instance and reads these back. An unset
 * ErrorCode stays 0, which matches no named Code member.
 */
using System;

namespace Allador.IntegrationTools.RBACConnector.ExceptionTypes
{
    public class IntegrationError
    {
        public Code ErrorCode { get; set; }
        public String ErrorMessage { get; set; }
        public String ErrorSource { get; set; }
        public String ErrorDescription { get; set; }

        public enum Code
        {
            PrimaryIdRequiresValidId = 1,
            ReadFailedPrimaryIdNotFound = 2,
            EntityReferenceNotFound = 3,
            FieldRequiresValidValue = 4,
            UnableToLocateConnection = 5,
            UnableToDeleteObject = 6,
            UnableToCreateObject = 7,
            UnableToUpdateObject = 8,
            UnableToSearchObject = 9,
            UnableToReadObject = 10,
            BulkNotSupportedForOperation = 11,
            UnhandledException = 100
        };
    }
}
