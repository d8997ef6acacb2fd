/*
 * Signals a too-short Administrator password, passing code 191, a one-slot message template and
 * the required minimum length.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class AdministratorPasswordTooShortException : BaseAddInException
    {
        public AdministratorPasswordTooShortException(int minimumLength) : base(191, "<The Administrator password is too short. Minimum length is {0}.>", minimumLength)
        {
        }
    }
}
