using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

namespace LicensingDataExtractor
{
    /// <summary>
    /// A licensing token: Base64 text of the response XML encrypted with AES (CBC, PKCS7) under
    /// the given Key and IV.
    /// </summary>
    public class DecryptedToken
    {
        private readonly string token;
        private readonly SymmetricKeyData keyData;

        public DecryptedToken(string token, SymmetricKeyData keyData)
        {
            this.token = token;
            this.keyData = keyData;
        }

        public XmlDocument Get()
        {
            var cipher = Convert.FromBase64String(token);
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(keyData.Key, keyData.IV))
            using (var stream = new CryptoStream(new MemoryStream(cipher), decryptor, CryptoStreamMode.Read))
            {
                var doc = new XmlDocument();
                doc.Load(stream);
                return doc;
            }
        }
    }
}
