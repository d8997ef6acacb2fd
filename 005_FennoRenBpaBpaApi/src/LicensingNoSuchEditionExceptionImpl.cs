/*
 * Key exception raised by the factory for E_OEMRES_NO_SUCH_EDITION, with a message naming the key
 * and the missing edition.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingNoSuchEditionExceptionImpl : LicensingNoSuchEditionException
    {
        public LicensingNoSuchEditionExceptionImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return "'"+ Key + "': The attempted upgrade cannot be completed because there is no such edition";
            }
        }
    }
}
