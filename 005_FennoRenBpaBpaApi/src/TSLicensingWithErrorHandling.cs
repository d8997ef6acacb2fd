/*
 * Wraps the native licensing interface so that any COMException it throws is replaced by a typed
 * licensing exception from the factory. Calls that take a key use the keyed factory overload and
 * get key-specific exceptions. Enumeration and the main-license read use the keyless overload.
 */
using System;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives;

namespace FennoRen.Bpa.BpaApi
{
    internal class TSLicensingWithErrorHandling : ITSLicensingWithErrorHandling, ITSLicensing
    {
        private readonly ITSLicensing _inner;
        private readonly ILicensingExceptionFactory _licensingExceptionFactory;

        public TSLicensingWithErrorHandling(ITSLicensing inner, ILicensingExceptionFactory licensingExceptionFactory)
        {
            _inner = inner;
            _licensingExceptionFactory = licensingExceptionFactory;
        }

        public void AddProductKey(string bstrKey)
        {
            DoErrorTranslatingJob(bstrKey, () => { _inner.AddProductKey(bstrKey); });
        }

        public void DelProductKey(string bstrKey)
        {
            DoErrorTranslatingJob(bstrKey, () => { _inner.DelProductKey(bstrKey); });
        }

        public void EnumProductLicenseEntries(out uint lpdwEntries, IntPtr pprgLicenses)
        {
            // Lambdas cannot capture out or ref parameters, so the native result goes through a
            // local and is copied out only after the call succeeds.
            uint lpdwEntriesLocal = 0;
            DoErrorTranslatingJob(() => { _inner.EnumProductLicenseEntries(out lpdwEntriesLocal, pprgLicenses); });
            lpdwEntries = lpdwEntriesLocal;
        }

        public void GetLicenseDetails(string bstrKey, ref LICENSEDETAILS pLicDetails)
        {
            // The caller's struct is copied in, passed by ref to the native call and copied back,
            // so on failure the caller keeps its original value.
            var pLicDetailsLocal = pLicDetails;
            DoErrorTranslatingJob(bstrKey, () => { _inner.GetLicenseDetails(bstrKey, ref pLicDetailsLocal); });
            pLicDetails = pLicDetailsLocal;
        }

        public void GetMainLicense(out LICENSEENTRY pLicInfo)
        {
            LICENSEENTRY pLicInfoLocal = new LICENSEENTRY();
            DoErrorTranslatingJob(() => { _inner.GetMainLicense(out pLicInfoLocal); });
            pLicInfo = pLicInfoLocal;
        }

        public void UpgradeMainKey(string bstrKey)
        {
            DoErrorTranslatingJob(bstrKey, () => { _inner.UpgradeMainKey(bstrKey); });
        }


        private void DoErrorTranslatingJob(string key, Action job)
        {
            try
            {
                job();
            }
            catch(COMException ex)
            {
                // Only COMException is translated here; any other exception passes through
                // unchanged.
                throw _licensingExceptionFactory.New(key, ex);
            }
        }

        private void DoErrorTranslatingJob(Action job)
        {
            try
            {
                job();
            }
            catch (COMException ex)
            {
                throw _licensingExceptionFactory.New(ex);
            }
        }
	}
}
