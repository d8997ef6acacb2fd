/*
 * Exception types of the shared library, all derived from BaseException. The two resource-based
 * types look up the string for ResourceId, fall back to the default text, and pass the result
 * through format, which never throws. They keep ResourceId so that callers can tell errors apart
 * without parsing the message. The other three types build a fixed English message and keep the
 * value it names.
 */
using System;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.Shared.ExceptionClasses
{
    /// <summary>
    /// Error of the Configurator core; the message is core string <c>ResourceId</c> or the default
    /// text, formatted with the arguments.
    /// </summary>
    public class BaseCoreException : BaseException
    {
        /// <summary>
        /// The message is built inside the base constructor call, before ResourceId is set.
        /// </summary>
        public BaseCoreException(uint resourceId, string defaultMessage, params object[] args)
            : base(format(ResourceCoreHelper.GetStringDefault(resourceId, defaultMessage), args))
        {
            ResourceId = resourceId;
        }

        public BaseCoreException(Exception innerException, uint resourceId, string defaultMessage, params object[] args)
            : base(format(ResourceCoreHelper.GetStringDefault(resourceId, defaultMessage), args), innerException)
        {
            ResourceId = resourceId;
        }

        public uint ResourceId { get; private set; }

        /// <summary>
        /// With no arguments the text comes back unchanged, so braces in a message that takes no
        /// arguments are kept. Example: "Store {0} lost" with "A" gives "Store A lost". "{1}" with
        /// one argument raises a FormatException inside, and the raw text is returned.
        /// </summary>
        internal static string format(string text, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return text;
            }
            try
            {
                return string.Format(text, args);
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }

    /// <summary>
    /// Error of an add-in; the message is add-in string <c>ResourceId</c> (component 34) or the
    /// default text, formatted with the arguments.
    /// </summary>
    public class BaseAddInException : BaseException
    {
        /// <summary>
        /// Uses the same formatting rules as the core exception; only the string lookup differs.
        /// </summary>
        public BaseAddInException(uint resourceId, string defaultMessage, params object[] args)
            : base(BaseCoreException.format(ResourceAddInHelper.GetStringDefault(resourceId, defaultMessage), args))
        {
            ResourceId = resourceId;
        }

        public BaseAddInException(Exception innerException, uint resourceId, string defaultMessage, params object[] args)
            : base(BaseCoreException.format(ResourceAddInHelper.GetStringDefault(resourceId, defaultMessage), args), innerException)
        {
            ResourceId = resourceId;
        }

        public uint ResourceId { get; private set; }
    }

    public class RegistryValueNotFoundException : BaseException
    {
        public RegistryValueNotFoundException(string valueName)
            : base("Registry value " + valueName + " not found")
        {
            ValueName = valueName;
        }

        public string ValueName { get; private set; }
    }

    public class LogonFailureException : BaseException
    {
        public LogonFailureException(string userName)
            : base("Logon failure for " + userName + ": unknown user name or bad password")
        {
            UserName = userName;
        }

        public string UserName { get; private set; }
    }

    /// <summary>
    /// The inner exception keeps the underlying IO error, and Path keeps the directory as it was
    /// given.
    /// </summary>
    public class CannotRemoveDirectoryException : BaseException
    {
        public CannotRemoveDirectoryException(Exception innerException, string path)
            : base("Cannot remove the directory " + path, innerException)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
