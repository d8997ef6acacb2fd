/*
 * Exception that carries an IntegrationError record and builds its Message from that record rather
 * than from the base exception text. Callers normally go through the static CreateFrom...
 * factories. Each factory fills an IntegrationError with a fixed message, source label and code
 * for one kind of failed operation, then wraps it together with an optional inner exception. The
 * read-only properties and GetErrorData all read straight from the stored record, so the record
 * must be non-null before any of them is used. GetErrorData returns the stored instance and its
 * fields are settable, so changes made through it show up in the exception's properties.
 */
using System;

namespace Allador.IntegrationTools.RBACConnector.ExceptionTypes
{
    public class IntegrationToolException : ApplicationException
    {
        /// <summary>
        /// The only state: every property reads from it, and whichever constructor runs sets it
        /// once.
        /// </summary>
        IntegrationError _integrationErrorData;

        /// <summary>
        /// Passes nothing to the base class; the overridden Message draws its text from errorData
        /// instead.
        /// </summary>
        public IntegrationToolException(IntegrationError errorData)
        {
            _integrationErrorData = errorData;
        }

        /// <summary>
        /// String.Empty is passed as the base message only to reach the base constructor that takes
        /// innerException; the visible Message still comes from errorData.
        /// </summary>
        public IntegrationToolException(IntegrationError errorData, Exception innerException)
            : base(String.Empty, innerException)
        {
            _integrationErrorData = errorData;
        }

        public IntegrationError.Code ErrorCode
        {
            get
            {
                return _integrationErrorData.ErrorCode;
            }
        }

        public String ErrorMessage
        {
            get
            {
                return _integrationErrorData.ErrorMessage;
            }
        }

        /// <summary>
        /// Joins message and description with a colon. For example,
        /// CreateFromSearchOperation("Account", "timeout") yields "Search Exception: Cannot search
        /// for Account. Message: timeout". A null part concatenates as empty text, leaving a bare
        /// ": " join.
        /// </summary>
        public override string Message
        {
            get
            {
                return this.ErrorMessage + ": " + this.ErrorDescription;
            }
        }

        public String ErrorDescription
        {
            get
            {
                return _integrationErrorData.ErrorDescription;
            }
        }

        public String ErrorSource
        {
            get
            {
                return _integrationErrorData.ErrorSource;
            }
        }

        public IntegrationError GetErrorData()
        {
            return _integrationErrorData;
        }

        /// <summary>
        /// Builds a record from free text: operation "Import" gives ErrorMessage "Import operation
        /// failed" and ErrorSource "Import". ErrorCode is not set, so it stays 0.
        /// </summary>
        public static IntegrationToolException CreateFromString(string operation, string errorDescription, Exception innerException = null)
        {
            string errorMessage = String.Format("{0} operation failed", operation);

            IntegrationError integrationError = new IntegrationError()
            {
                ErrorMessage = errorMessage,
                ErrorSource = operation,
                ErrorDescription = errorDescription
            };

            return new IntegrationToolException(integrationError, innerException);
        }

        /// <summary>
        /// Formats processPhase by its enum name into the message. The description is the inner
        /// exception's Message, or empty text when there is no inner exception. As in
        /// CreateFromString, ErrorCode stays 0.
        /// </summary>
        public static IntegrationToolException CreateFromCallFailedException(string operation, RBACConnector.Enums.ProcessPhase processPhase, Exception innerException = null)
        {
            string errorMessage = String.Format("{0} operation failed with an exception during {1}", operation, processPhase);

            IntegrationError integrationError = new IntegrationError()
            {
                ErrorMessage = errorMessage,
                ErrorSource = operation,
                ErrorDescription = innerException != null ? innerException.Message : String.Empty
            };

            return new IntegrationToolException(integrationError, innerException);
        }

        /// <summary>
        /// ErrorMessage is the constant text "Delete Exception". The object name and id appear only
        /// in the description, for example "Cannot delete Contact with Id 42. Message: denied".
        /// </summary>
        public static IntegrationToolException CreateFromDeleteOperation(string objectName, string objectId, string errorMessage, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = IntegrationError.Code.UnableToDeleteObject,
                ErrorMessage = string.Format("Delete Exception", objectName),
                ErrorSource = "DeleteOperation",
                ErrorDescription = string.Format("Cannot delete {0} with Id {1}. Message: {2}", objectName, objectId, errorMessage)
            };
            return new IntegrationToolException(integrationError, innerException);
        }

        /// <summary>
        /// The batch factories put the object name in ErrorMessage and pass errorMessage through
        /// unchanged as the description, with no object id.
        /// </summary>
        public static IntegrationToolException CreateFromCreateBatchOperation(string objectName, string errorMessage, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = IntegrationError.Code.UnableToCreateObject,
                ErrorMessage = string.Format("Batch Create Error: {0}", objectName),
                ErrorSource = "BatchCreateOperation",
                ErrorDescription = errorMessage
            };
            return new IntegrationToolException(integrationError, innerException);
        }

        /// <summary>
        /// Shares UnableToDeleteObject with the single delete factory; ErrorSource
        /// "BatchDeleteOperation" is what tells the two apart.
        /// </summary>
        public static IntegrationToolException CreateFromDeleteBatchOperation(string objectName, string errorMessage, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = IntegrationError.Code.UnableToDeleteObject,
                ErrorMessage = string.Format("Batch Delete Error: {0}", objectName),
                ErrorSource = "BatchDeleteOperation",
                ErrorDescription = errorMessage
            };
            return new IntegrationToolException(integrationError, innerException);
        }

        /// <summary>
        /// ErrorSource here is "UpdateOperation", the same label and code CreateFromUpdateOperation
        /// uses, so only ErrorMessage distinguishes a batch update from a single one.
        /// </summary>
        public static IntegrationToolException CreateFromUpdateBatchOperation(string objectName, string errorMessage, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = IntegrationError.Code.UnableToUpdateObject,
                ErrorMessage = string.Format("Batch Update Error: {0}", objectName),
                ErrorSource = "UpdateOperation",
                ErrorDescription = errorMessage
            };
            return new IntegrationToolException(integrationError, innerException);
        }

        /// <summary>
        /// The single create, update and search factories keep ErrorMessage constant and fold the
        /// object name, and the id where given, into the description.
        /// </summary>
        public static IntegrationToolException CreateFromCreateOperation(string objectName, string errorMessage, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = IntegrationError.Code.UnableToCreateObject,
                ErrorMessage = string.Format("Create Exception"),
                ErrorSource = "CreateOperation",
                ErrorDescription = string.Format("Cannot create {0}. Message: {1}", objectName, errorMessage)
            };
            return new IntegrationToolException(integrationError, innerException);
        }

        public static IntegrationToolException CreateFromUpdateOperation(string objectName, string objectId, string errorMessage, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = IntegrationError.Code.UnableToUpdateObject,
                ErrorMessage = string.Format("Update Exception"),
                ErrorSource = "UpdateOperation",
                ErrorDescription = string.Format("Cannot update {0} with Id {1}. Message: {2}", objectName, objectId, errorMessage)
            };
            return new IntegrationToolException(integrationError, innerException);
        }

        public static IntegrationToolException CreateFromSearchOperation(string objectName, string errorMessage, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = IntegrationError.Code.UnableToSearchObject,
                ErrorMessage = string.Format("Search Exception"),
                ErrorSource = "SearchOperation",
                ErrorDescription = string.Format("Cannot search for {0}. Message: {1}", objectName, errorMessage)
            };
            return new IntegrationToolException(integrationError, innerException);
        }

        /// <summary>
        /// Unlike the other operation factories, this one lets the caller pick the code, for
        /// example ReadFailedPrimaryIdNotFound versus UnableToReadObject.
        /// </summary>
        public static IntegrationToolException CreateFromReadOperation(string objectName, String errorMessage, IntegrationError.Code errorCode, Exception innerException = null)
        {
            IntegrationError integrationError = new IntegrationError()
            {
                ErrorCode = errorCode,
                ErrorMessage = string.Format("Read Exception"),
                ErrorSource = "ReadOperation",
                ErrorDescription = string.Format("Cannot read {0}. Message: {1}", objectName, errorMessage)                
            };
            return new IntegrationToolException(integrationError, innerException);
        }
    }
}
