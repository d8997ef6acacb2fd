/*
 * Exercises the licensing data extractor against a registry key and temp folder unique to each
 * test. xUnit builds a new instance per test, so the constructor gives each test its own storage
 * root, temp path and AES key, and Dispose removes them. Licensing wraps typed parts in a
 * response, encrypts it with that key and passes the Base64 token to LicensingData. Process then
 * spreads the parts into RegistryLicenseStorage values and into a DecCache folder, which the tests
 * inspect.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using LicensingDataExtractor;
using Microsoft.Win32;
using Xunit;

namespace LicensingDataExtractor.Tests
{
    public class LicensingDataTests : IDisposable
    {
        private const string Ns = "http://www.allador-software.com/licensing";
        /// <summary>
        /// A fresh subkey per instance; Dispose deletes it under HKEY_LOCAL_MACHINE.
        /// </summary>
        private readonly string _root = @"Software\TaskCentreTests\" + Guid.NewGuid().ToString("N");
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "ldx-" + Guid.NewGuid().ToString("N"));
        private readonly RegistryLicenseStorage _storage;
        private readonly SymmetricKeyData _key;

        public LicensingDataTests()
        {
            _storage = new RegistryLicenseStorage(_root);
            // Storing TempPath sends the extractor's file output into this test's own folder.
            _storage.Save("TempPath", _temp);
            // A fresh key and IV per instance. Licensing encrypts with them and LicensingData is
            // given the same pair.
            using (var aes = Aes.Create()) _key = new SymmetricKeyData { Key = aes.Key, IV = aes.IV };
        }

        public void Dispose()
        {
            // Registry handles the storage leaves open flush when finalized; let them do so before
            // their key is removed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Registry.LocalMachine.DeleteSubKeyTree(_root, false);
            if (Directory.Exists(_temp)) Directory.Delete(_temp, true);
        }

        [Fact]
        public void TokenPartsAreProcessedIntoTheRegistry()
        {
            var meta = new byte[] { 1, 2, 3, 4 };
            // Arbitrary bytes used as the metafile's payload.
            var dll = new byte[] { 0x4d, 0x5a, 0x90, 0 };
            var license = $"<l:License xmlns:l='{Ns}'><l:SoftwareAssuranceExpiry>2027-01-31</l:SoftwareAssuranceExpiry></l:License>";

            Licensing(
                Part("Metadata", meta),
                Part("Install", Xml("Install", "<l:Blocked>false</l:Blocked>")),
                Part("Metafile", Xml("Metafile", $"<l:Name>Acme.Rules, Version=1.2.0.0</l:Name><l:Data>{Convert.ToBase64String(dll)}</l:Data>")),
                Part("Usage", Encoding.UTF8.GetBytes(license))).Process();

            // Metadata bytes are stored unchanged as PUFMeta, and the Usage text as PUFLicense.
            Assert.Equal(meta, _storage.GetByteValue("PUFMeta"));
            Assert.Equal(license, Encoding.UTF8.GetString(_storage.GetByteValue("PUFLicense")));
            // The file is named after the simple assembly name, the part before the first comma,
            // with ".dll" appended.
            Assert.Equal(dll, File.ReadAllBytes(Path.Combine(_temp, "DecCache", "Acme.Rules.dll")));
        }

        [Fact]
        public void BlockedProductKeyStopsProcessing()
        {
            var data = Licensing(
                Part("Install", Xml("Install", "<l:Blocked>true</l:Blocked>")),
                Part("Usage", Encoding.UTF8.GetBytes("<l:License xmlns:l='" + Ns + "'/>")));

            // A blocked Install part stops processing with ProductKeyBlockedException, and the
            // Usage part after it is never stored.
            Assert.Throws<ProductKeyBlockedException>(() => data.Process());
            Assert.Null(_storage.GetByteValue("PUFLicense"));
        }

        [Fact]
        public void MetafileNamedOutsideTheCacheFolderIsRejected()
        {
            var data = Licensing(Part("Metafile", Xml("Metafile", "<l:Name>../Escaped</l:Name><l:Data>AQID</l:Data>")));

            // Refused either as an invalid assembly name or by the cache-folder check.
            var refused = Record.Exception(() => data.Process());
            Assert.True(refused is InvalidDataException || refused is FileLoadException, refused?.ToString());
            // Nothing is written beside the cache folder, and the test expects DecCache to exist
            // yet stay empty.
            Assert.False(File.Exists(Path.Combine(_temp, "Escaped.dll")));
            Assert.Empty(Directory.GetFiles(Path.Combine(_temp, "DecCache")));
        }

        [Fact]
        public void SoftwareAssuranceExpiryIsRefusedByTheSignatureCheck()
        {
            // The test's own key pairs: one signs the license, the other signs that server key.
            using (var serverKey = new RSACryptoServiceProvider(2048))
            using (var rootKey = new RSACryptoServiceProvider(2048))
            {
                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml($"<l:License xmlns:l='{Ns}'><l:SoftwareAssuranceExpiry>2027-01-31</l:SoftwareAssuranceExpiry></l:License>");
                // An empty Reference URI signs the whole document, and the enveloped transform
                // leaves the signature element itself out of the digest.
                var signed = new SignedXml(doc) { SigningKey = serverKey };
                var reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signed.AddReference(reference);
                signed.ComputeSignature();
                doc.DocumentElement.AppendChild(doc.ImportNode(signed.GetXml(), true));

                // ExportCspBlob(false) exports only the public half of the server key.
                var serverBlob = serverKey.ExportCspBlob(false);
                _storage.Save("PublicServerKey", serverBlob);
                // The server key blob is signed with the other key using SHA-256.
                _storage.Save("PublicServerKeySig", rootKey.SignData(serverBlob, CryptoConfig.MapNameToOID("SHA256")));
                var usage = new UsageExtractor(Convert.ToBase64String(Encoding.UTF8.GetBytes(doc.OuterXml)), _storage);
                usage.Process();

                // The built-in key is a placeholder, so the server key is never accepted.
                var refused = Record.Exception(() => usage.GetSoftwareAssuranceExpiryDate());
                Assert.NotNull(refused);
                // The stack trace must pass through ValidatePublicServerKeySig, so the refusal
                // comes from the server-key check, not from the document signature.
                Assert.Contains("ValidatePublicServerKeySig", refused.StackTrace);
            }
        }

        private LicensingData Licensing(params string[] parts)
        {
            // Parts are concatenated in argument order, which is the order Process meets them.
            var response = $"<l:Response xmlns:l='{Ns}'><l:Parts>{string.Concat(parts)}</l:Parts></l:Response>";
            string token;
            // A new Aes object with its default mode and padding encrypts using this instance's
            // key and IV.
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(_key.Key, _key.IV))
            {
                var plain = Encoding.UTF8.GetBytes(response);
                token = Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
            return new LicensingData(token, _key) { Storage = _storage };
        }

        /// <summary>
        /// Each part's content is Base64-encoded inside its Data element.
        /// </summary>
        private static string Part(string type, byte[] content) =>
            $"<l:Part><l:Type>{type}</l:Type><l:Data>{Convert.ToBase64String(content)}</l:Data></l:Part>";

        /// <summary>
        /// Wraps the children in an element of the licensing namespace under the "l" prefix and
        /// returns it as UTF-8 bytes.
        /// </summary>
        private static byte[] Xml(string element, string children) =>
            Encoding.UTF8.GetBytes($"<l:{element} xmlns:l='{Ns}'>{children}</l:{element}>");
    }
}
