/*
 * Turns COMExceptions from the licensing layer into typed licensing exceptions. Calls without a
 * key get a LicensingExceptionImpl that wraps the COM error. Calls with a key are matched on
 * HResult to a specific key exception.
 */
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingExceptionFactory : ILicensingExceptionFactory
    {
        private const int SL_E_LICKEYUSED = -2147217001;
        private const int SL_E_SEQMISMATCH =-2147216999;
        private const int SL_E_INVALIDOEM = -2147216998;
        private const int SL_E_BADOEMUPG = -2147216997;
        private const int SL_E_INVALIDKEY = -2147217007;
        private const int SL_E_KEYALREADYTERMINATED = 4505;
        private const int E_OEMRES_NO_SUCH_EDITION = -2147220480;
        private const int E_OEMRES_DEFINITION_MISSING = -2147220477;
        private const int SL_E_NOTPRODKEY = -2147217005;

        public LicensingException New(COMException error)
        {
            return new LicensingExceptionImpl(error);
        }

        public LicensingKeyException New(string key, COMException error)
        {
            // Any HResult not listed here falls through to LicensingGenericErrorExceptionImpl,
            // which keeps the code in ErrorCode so callers such as GetProductLicenseDetails can
            // still test it.
            switch (error.HResult)
            {
                case E_OEMRES_NO_SUCH_EDITION:
                    return new LicensingNoSuchEditionExceptionImpl(key);

                case E_OEMRES_DEFINITION_MISSING:
                    return new LicensingNoSuchEditionExceptionImpl(key);

                case SL_E_NOTPRODKEY:
                    return new LicnesingNotProductKeyExceptionImpl(key);

                case SL_E_INVALIDKEY:
                    return new LicensingInvalidKeyExceptionImpl(key);
                case SL_E_LICKEYUSED:
                    return new LicensingNewKeyExistsExeptionImpl(key);
                case SL_E_BADOEMUPG:
                    return new LicensingUpgradeNoAallowedExceptionImpl(key);
                case SL_E_SEQMISMATCH:
                    return new LicensingWrongInstallationExceptionImpl(key);
            }

            return new LicensingGenericErrorExceptionImpl(key, error.HResult);
        }
    }
}
