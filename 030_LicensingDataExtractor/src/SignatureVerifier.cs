using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using LicensingDataExtractor.Interfaces;

namespace LicensingDataExtractor
{
    public class SignatureVerifier : ISignatureVerifier
    {

        protected ILicenseStorage storage;

        public SignatureVerifier(ILicenseStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Two steps: the stored server key is checked against a built-in key, then the license XML
        /// is checked with that server key.
        /// </summary>
        public void VerifySignature(string xmlStr)
        {
            RSACryptoServiceProvider rsaKey = null;

            // first check key signature
            byte[] publicServerKeyBytes = storage.GetByteValue("PublicServerKey");
            byte[] signature = storage.GetByteValue("PublicServerKeySig");

            //this fails if there are issues with the public server signature
            ValidatePublicServerKeySig(publicServerKeyBytes, signature);

            //load encoded public-key/value pair for license signature verification
            rsaKey = new RSACryptoServiceProvider();
            rsaKey.ImportCspBlob(publicServerKeyBytes);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlStr);

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");

            if (nodeList.Count == 0)
            {
                // Unsigned data is rejected outright rather than treated as valid.
                throw new Exception("License data is missing a Signature node");
            }

            //If there was a xml signature value, then verify it
            SignedXml signedXml = new SignedXml(xmlDoc);
            // Only the first Signature element is checked.
            signedXml.LoadXml((XmlElement)nodeList[0]);

            if (!signedXml.CheckSignature(rsaKey))
            {
                throw new Exception("License data signature is incorrect");
            }
        }

        /// <summary>
        /// Verifies the signature in the public server key .bin file
        /// this file is used to confirm the signature in the license response data
        /// which contains things like entitlements, edition, installs, etc
        /// 
        /// It's important to confirm this because if this file was modified
        /// it could interfere with the signature verification of the license response data
        /// </summary>
        private void ValidatePublicServerKeySig(byte[] keyBytes, byte[] keySig)
        {
            // CSP blob of the public RSA 2048 bit key used to sign the public server key bin (placeholder)
            byte[] validPublicBinKey = new byte[]
            {
                0x00
            };
            
            // The built-in key signs the stored server key with SHA-256, so keyBytes and keySig
            // must come from the same delivery.
            RSACryptoServiceProvider serviceKey = new RSACryptoServiceProvider();
            serviceKey.ImportCspBlob(validPublicBinKey);
            if (!serviceKey.VerifyData(keyBytes, CryptoConfig.MapNameToOID("SHA256"), keySig))
            {
                throw new Exception("Invalid service key signature");
            }
        }
    }
}
