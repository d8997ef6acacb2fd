/*
 * Key exception whose message reports that the upgrade for the given key failed because the
 * definition file is corrupt or missing.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingDeffFileCorruptExceptionImpl : LicensingDeffFileCorruptException
    {
        public LicensingDeffFileCorruptExceptionImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return Key + "':The attempted upgrade cannot be completed because the definition file is corrupt or missing";
            }
        }
    }
}
