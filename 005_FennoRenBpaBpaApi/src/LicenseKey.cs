/*
 * Copies one native license entry into read-only properties, passing the usage text through the
 * language service to produce Module.
 */
using System;
using FennoRen.Bpa.BpaApi.Data;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives;

namespace FennoRen.Bpa.BpaApi
{
    internal class LicenseKey : ILicenseKey
    {
        public LicenseKey(LICENSEENTRY licenseEntry, IFileTimeServices fileTimeServices, NativeLanguageService languageService)
        {
            KeyType = licenseEntry.dwKeyType;
            Key = licenseEntry.LicenseKey.szLicenseKey;
            var translated = languageService.Translate(licenseEntry.szUsage);

	        Module = translated;

	        // A nonzero bEvalVer marks an evaluation key, and only then is Expire set, converted
	        // from the native file time, with ExpireString holding its current-culture text.
	        // Otherwise License takes the entry's details, Expire stays null and ExpireString is
	        // None.
	        if (licenseEntry.bEvalVer != 0)
            {
                License = "Evaluation";
                Expire = fileTimeServices.ToDateTime(licenseEntry.ftExpiry);
                ExpireString = Expire.ToString();
            }
            else
            {
                License = licenseEntry.szDetails;
                ExpireString = "None";
            }
        }

        public uint KeyType { get; }
        public string Key { get; }
        public string Module { get; }
        public string License { get; }
        public DateTime? Expire { get; }
        public string ExpireString { get; }
    }
}
