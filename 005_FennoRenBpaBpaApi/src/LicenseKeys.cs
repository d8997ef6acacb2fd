/*
 * Exposes the installed licenses through the error-translating licensing layer and builds each
 * ILicenseKey with the supplied factory. Delegates set up in the constructor fetch the main
 * license and the installed key list anew on each call. Adding, deleting and upgrading keys go
 * straight to the licensing layer, and QSL import goes to the QSL file importer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.Licensing.LicensingNatives;

namespace FennoRen.Bpa.BpaApi
{
    internal class LicenseKeys : ILicenseKeys
    {
        private readonly Func<ILicenseKey> _getMainLicense;
        private readonly Func<IEnumerable<ILicenseKey>> _getInstalledLicenseKeys;
        private readonly ITSLicensingWithErrorHandling _licensing;
        private readonly IQslFile _qslFile;

        public unsafe LicenseKeys(ITSLicensingWithErrorHandling licensing, LicenseKeyFactory licenseKeyFactory, IQslFile qslFile)
        {
            _licensing = licensing;
            _qslFile = qslFile;
            _getMainLicense = () => {
                _licensing.GetMainLicense(out var licenseEntry);
                return licenseKeyFactory(licenseEntry);
            };
            _getInstalledLicenseKeys = () => {
                var licenseKeys = new List<ILicenseKey>();
                // The native enumeration writes a pointer to its entry array into this
                // pointer-sized buffer, which stays pinned by fixed only for the duration of the
                // call.
                var buf = new byte[IntPtr.Size];
                
                uint entriesCount;
                fixed (byte* pbuf = buf)
                {
                    var ptrBuf = new IntPtr(pbuf);
                    _licensing.EnumProductLicenseEntries(out entriesCount, ptrBuf);
                }

                // The buffer is read as a 64-bit or a 32-bit address to match the process; on a
                // 64-bit process all eight bytes form the pointer.
                var licenseEntriesBuffer = new IntPtr(IntPtr.Size == 8 ? BitConverter.ToInt64(buf, 0) : BitConverter.ToInt32(buf, 0));
                try
                {
                    // Entries lie back to back, so with a record size of S the third entry (i = 2)
                    // starts at base + 2S.
                    var licenceEntryRecordSize = Marshal.SizeOf<LICENSEENTRY>();
                    for (var i = 0; i < entriesCount; ++i)
                    {
                        var currentEntryLocation = (licenseEntriesBuffer + (i * licenceEntryRecordSize));
                        LICENSEENTRY licenseEntry = Marshal.PtrToStructure<LICENSEENTRY>(currentEntryLocation);
                        licenseKeys.Add(licenseKeyFactory(licenseEntry));
                    }
                }
                finally
                {
                    // The array is freed with the COM task allocator even when a factory call
                    // throws; if the enumeration itself throws, the try is never entered.
                    Marshal.FreeCoTaskMem(licenseEntriesBuffer);
                }

                return licenseKeys;
            };

        }

        public ILicenseKey GetMainProductLicense()
        {
            return _getMainLicense();
        }

        public IEnumerable<ILicenseKey> GetInstalledLicenseKeys()
        {
            return _getInstalledLicenseKeys();
        }

        public string GetProductLicenseDetails(string licenseKey)
        {
            // A default struct is passed in, and a failure carrying HResult or ErrorCode
            // -2147467259 returns null instead of details.
            var details = default(LICENSEDETAILS);
            try
            {
                _licensing.GetLicenseDetails(licenseKey, ref details);
            }
            catch (COMException ex)
            {
                if (ex.HResult == -2147467259)
                    return null;
            }
            catch (LicensingGenericErrorException ex)
            {
                if (ex.ErrorCode == -2147467259)
                    return null;
            }
            return details.szLongDetails;
        }

        public void UpgradeMainKey(string bstrKey) => _licensing.UpgradeMainKey(bstrKey);
		public void AddProductKey(string bstrKey) => _licensing.AddProductKey(bstrKey);
		public void DeleteProductKey(string bstrKey) => _licensing.DelProductKey(bstrKey);
		public void ImportQSLFile(string path) => _qslFile.Import(path);
    }
}
