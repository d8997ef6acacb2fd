/*
 * Key exception raised by the factory for SL_E_BADOEMUPG; its message says the attempted upgrade
 * with this key is not allowed.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingUpgradeNoAallowedExceptionImpl : LicensingUpgradeNoAallowedException
    {
        public LicensingUpgradeNoAallowedExceptionImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return "Key '" + Key + "' cannot be used because the attempted upgrade is not allowed";
            }
        }
    }
}
