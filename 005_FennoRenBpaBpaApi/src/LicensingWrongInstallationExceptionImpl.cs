/*
 * Key exception raised by the factory for SL_E_SEQMISMATCH, with a message saying the key cannot
 * be used on this installation.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingWrongInstallationExceptionImpl : LicensingWrongInstallationException
    {
        public LicensingWrongInstallationExceptionImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return "Key " + Key + "' cannot be used on this installation";
            }
        }
    }
}
