/*
 * Stores a usage part's raw license bytes as PUFLicense, then reads them back and returns the
 * software assurance expiry date once their XML signature checks out.
 */
using LicensingDataExtractor.Interfaces;
using System;
using System.Text;

namespace LicensingDataExtractor
{
    public class UsageExtractor : Extractor
    {

        public ISignatureVerifier SignatureVerifier { get; set; }

        public UsageExtractor(string data, ILicenseStorage storage) :
            base(data, storage)
        {
           SignatureVerifier = new SignatureVerifier(storage);
        }

        /// <summary>
        /// Builds an extractor with empty data, for reading back a license already stored.
        /// </summary>
        public UsageExtractor(ILicenseStorage storage)
            : base(string.Empty, storage)
        {
            SignatureVerifier = new SignatureVerifier(storage);
        }

        public override void Process()
        {
            // save the original license data for use by any utility that asks for raw encrypted data
            storage.Save("PUFLicense", Bytes);
        }

        public DateTime? GetSoftwareAssuranceExpiryDate()
        {
            byte[] byteData = storage.GetByteValue("PUFLicense");
            string utf8Str = Encoding.UTF8.GetString(byteData);

            // Throws if the server key or license signature check fails, so no date comes from
            // unverified data.
            SignatureVerifier.VerifySignature(utf8Str);

            data = Convert.ToBase64String(byteData);

            string saExpiryStr = GetValue("SoftwareAssuranceExpiry");
            if (string.IsNullOrEmpty(saExpiryStr))
            {
                return null;
            }
            // DateTime.Parse uses the current culture and throws FormatException on unrecognised
            // text.
            return DateTime.Parse(saExpiryStr);
        }
    }
}
