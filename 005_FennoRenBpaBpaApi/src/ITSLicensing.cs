/*
 * Declares the licensing calls: add, remove and upgrade product keys, enumerate license entries
 * through a count and a pointer slot, and read the main license or one key's details.
 * IClientConnector4 declares the same signatures.
 */
using System.Runtime.InteropServices;
using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives
{
    internal interface ITSLicensing
    {
        void AddProductKey(string bstrKey);
        void DelProductKey(string bstrKey);
        void EnumProductLicenseEntries(out uint lpdwEntries, IntPtr pprgLicenses);
        void GetLicenseDetails(string bstrKey, ref LICENSEDETAILS pLicDetails);
        void GetMainLicense(out LICENSEENTRY pLicInfo);
        void UpgradeMainKey(string bstrKey);
    }
}
