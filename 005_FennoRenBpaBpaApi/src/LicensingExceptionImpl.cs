/*
 * Wraps a keyless licensing COMException and picks its message text from a fixed table of error
 * codes. For any code not in the table it falls back to the COM error's own message.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingExceptionImpl : LicensingException
    {
        private readonly COMException _innerException;
        private static Dictionary<int, string> _codesToMessages;
        /// <summary>
        /// The static constructor fills the table once per process, and afterwards only Message
        /// reads it.
        /// </summary>
        static LicensingExceptionImpl()
        {
            const string C_KEY_NOT_FOUND = "Key not found";
            const string C_UNVALID_KEY = "Unvalid key";
            const string C_NOT_A_MAIN_KEY = "Not a main key";
            const string C_NOT_PRODUCT_KEY = "Not a product key";
            const string C_KEY_SAVE_ERROR = "Key save error";
            const string C_ORB_LICENSE_ERROR = "Orb license error";
            const string C_DECRIPT_ERROR = "Decryption error";
            const string C_KEY_USED = "Licence key used";
            const string C_MISSING_LICENSE = "Missing license";

            const string C_NOT_ENOUGH_LICENSES = "Seq mismatch";

            const string C_INVALID_OEM = "Invalid oem";
            const string C_BAD_OEM_UPGRADE = "Bad OEM upgrade";


            const string TERMINATED = "key already terminated";



            // The keys are small positive integers, and each is matched against the full HResult
            // of the wrapped error.
            _codesToMessages = new Dictionary<int, string>();

            _codesToMessages[4496] = C_KEY_NOT_FOUND;
            _codesToMessages[4497] = C_UNVALID_KEY;
            _codesToMessages[4498] = C_NOT_A_MAIN_KEY;
            _codesToMessages[4499] = C_NOT_PRODUCT_KEY;
            _codesToMessages[4500] = C_KEY_SAVE_ERROR;
            _codesToMessages[4501] = C_ORB_LICENSE_ERROR;
            _codesToMessages[4502] = C_DECRIPT_ERROR;
            _codesToMessages[4503] = C_KEY_USED;
            _codesToMessages[4504] = C_MISSING_LICENSE;


            _codesToMessages[4505] = C_NOT_ENOUGH_LICENSES;
            _codesToMessages[4506] = C_INVALID_OEM;
            _codesToMessages[4507] = C_BAD_OEM_UPGRADE;
            _codesToMessages[4505] = TERMINATED;
        }

        public LicensingExceptionImpl(COMException ex)
        {
            _innerException = ex;
        }

        public override string Message
        {
            get { 
                // For example, an HResult of 4496 yields Key not found, while a code outside the
                // table returns the COMException's text unchanged.
                if (_codesToMessages.TryGetValue(_innerException.HResult, out var message))
                    return message;
                
                return _innerException.Message;
            }
        }
    }
}
