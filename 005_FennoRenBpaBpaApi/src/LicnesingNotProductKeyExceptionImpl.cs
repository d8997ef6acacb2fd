/*
 * Key exception raised by the factory for SL_E_NOTPRODKEY; SingleKeyImporter catches it to retry
 * the key as a main-key upgrade.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicnesingNotProductKeyExceptionImpl : LicnesingNotProductKeyException
    {
        public LicnesingNotProductKeyExceptionImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return Key + " is not a product key";
            }
        }
    }
}
