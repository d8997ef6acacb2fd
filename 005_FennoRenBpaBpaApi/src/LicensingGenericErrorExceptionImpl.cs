/*
 * Fallback key exception for unmapped licensing failures: its message names the key, and ErrorCode
 * keeps the original HResult.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingGenericErrorExceptionImpl : LicensingGenericErrorException
    {
        public LicensingGenericErrorExceptionImpl(string key, int errorCode)
            : base(key)
        {
            ErrorCode = errorCode;
        }

        public override string Message
        {
            get { 
                return "'" + Key + "': An error occurred while upgrading the product";
            }
        }

        public override int ErrorCode { get; }
    }
}
