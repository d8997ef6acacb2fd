/*
 * Enters one key as a product key. If the licensing layer rejects it as not a product key, it
 * retries the key as a main-key upgrade; any other failure propagates.
 */
namespace FennoRen.Bpa.BpaApi
{
	internal class SingleKeyImporter : ISingleKeyImporter
	{
		private const int SL_E_NOTPRODKEY = -2147217005;
		private readonly ITSLicensingWithErrorHandling _licensing;

		public SingleKeyImporter(ITSLicensingWithErrorHandling licensing)
		{
			_licensing = licensing;
		}

		public void Enter(string key)
		{
			try
			{
				_licensing.AddProductKey(key);
			}
			catch (LicnesingNotProductKeyException)
			{
				_licensing.UpgradeMainKey(key);
			}
		}
	}
}
