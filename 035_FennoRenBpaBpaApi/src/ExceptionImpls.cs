/*
 * Gives concrete internal classes for the API's public exception types, and a factory that builds
 * them with the operation's context. Each Impl only forwards its message, and its inner exception
 * where it takes one, to the base. ExceptionFactory writes most messages as "context: detail". It
 * rewraps name-blank and name-too-long errors, keeping their parameter name and length limit.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class ChunkNotFoundExceptionImpl : ChunkNotFoundException
    {
        /// <summary>
        /// With no message given, the text is "Chunk not found".
        /// </summary>
        public ChunkNotFoundExceptionImpl() : this("Chunk not found")
        {
        }

        public ChunkNotFoundExceptionImpl(string message) : base(message)
        {
        }
    }

    internal class EntryLockedExceptionImpl : EntryLockedException
    {
        public EntryLockedExceptionImpl(string message) : base(message)
        {
        }
    }
}

namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Security;

    internal class EntryNotFoundExceptionImpl : EntryNotFoundException
    {
        /// <summary>
        /// For example, the context "Open task" and the id [ET_TASK:ETGUID_TASK:5] give "Open task:
        /// entry [ET_TASK:ETGUID_TASK:5] not found". The id is shown through its ToString.
        /// </summary>
        public EntryNotFoundExceptionImpl(string contextDescription, IEntryId lookingEntryId, Exception innerException)
            : base($"{contextDescription}: entry {lookingEntryId} not found", innerException)
        {
            // Keeps the id itself, so callers can read it without parsing the message.
            NotFoundEntryId = lookingEntryId;
        }
    }

    internal class AccessDeniedExceptionImpl : AccessDeniedException
    {
        public AccessDeniedExceptionImpl(string message, SecurityException inner) : base(message, inner)
        {
        }
    }

    internal class LogonExceptionImpl : LogonException
    {
        public LogonExceptionImpl(string message, System.Runtime.InteropServices.COMException inner) : base(message, inner)
        {
        }
    }

    internal class InvalidEncyptionKeyExceptionImpl : InvalidEncyptionKeyException
    {
        /// <summary>
        /// The key is not used. The message is the same for every key.
        /// </summary>
        public InvalidEncyptionKeyExceptionImpl(string key) : base("The encryption key is not valid for this data")
        {
        }
    }

    internal class ConnectionDataManagerNotImplementedExceptionImpl : ConnectionDataManagerNotImplementedException
    {
        public ConnectionDataManagerNotImplementedExceptionImpl(string message) : base(message)
        {
        }
    }

    internal class AcquireCurrentUserExceptionImpl : AcquireCurrentUserException
    {
        public AcquireCurrentUserExceptionImpl(string message) : base(message)
        {
        }
    }

    internal class ChunkSetMergeFailedExceptionImpl : ChunkSetMergeFailedException
    {
        public ChunkSetMergeFailedExceptionImpl(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Makes the public exceptions of the API, each with the context it happened in.
    /// </summary>
    internal class ExceptionFactory : IExceptionFactory
    {
        /// <summary>
        /// No context prefix is added, so the message is used as given.
        /// </summary>
        public TaskRunException NewTaskRunException(string message, Exception innerException)
            => new TaskRunExceptionImpl(message, innerException);

        public EntryNotFoundException NewEntryNotFoundException(string contextDescription, IEntryId lookingEntryId, Exception innerException)
            => new EntryNotFoundExceptionImpl(contextDescription, lookingEntryId, innerException);

        /// <summary>
        /// Gives "context: access denied", with the security exception kept as the inner one.
        /// </summary>
        public AccessDeniedException NewAccessDeniedException(string contextDesciption, SecurityException innerException)
            => new AccessDeniedExceptionImpl($"{contextDesciption}: access denied", innerException);

        /// <summary>
        /// innerException must not be null, since its Message is read to build the text.
        /// </summary>
        public PublicOperationException NewGenericException(string contextDescription, Exception innerException)
            => new PublicOperationExceptionImpl($"{contextDescription}: {innerException.Message}", innerException);

        /// <summary>
        /// Keeps ParamName from the original, so the context changes only the message.
        /// </summary>
        public NameBlankException NewNameBlankException(string contextDescription, NameBlankException innerException)
            => new NameBlankExceptionImpl(innerException.ParamName, $"{contextDescription}: {innerException.Message}", innerException);

        /// <summary>
        /// Keeps both ParamName and MaxLength, so callers still see which parameter was too long
        /// and the limit it broke.
        /// </summary>
        public NameTooLongException NewNameTooLongException(string contextDescription, NameTooLongException innerException)
            => new NameTooLongExceptionImpl(innerException.ParamName, innerException.MaxLength, $"{contextDescription}: {innerException.Message}", innerException);
    }
}
