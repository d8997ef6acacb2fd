/*
 * Key exception raised by the factory for SL_E_INVALIDKEY, with a message that quotes the key and
 * says it is not valid.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingInvalidKeyExceptionImpl : LicensingInvalidKeyException
    {
        public LicensingInvalidKeyExceptionImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return "Key '" + Key + "' is not valid";
            }
        }
    }
}
