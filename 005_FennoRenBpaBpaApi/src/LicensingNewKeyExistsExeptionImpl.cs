/*
 * Key exception raised by the factory for SL_E_LICKEYUSED; its message says the key is unusable
 * because a newer one exists.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingNewKeyExistsExeptionImpl : LicensingNewKeyExistsExeption
    {
        public LicensingNewKeyExistsExeptionImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return "Key '" + Key + "' cannot be used because a newer key already exists";
            }
        }
    }
}
