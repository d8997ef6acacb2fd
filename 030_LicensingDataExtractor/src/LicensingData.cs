/*
 * Decrypts an encrypted license token with the given key data, then passes the resulting XML to
 * the base processor. The base processor hands each Response/Parts/Part to the extractor named by
 * its Type.
 */
using System.Xml;

namespace LicensingDataExtractor
{
    public class LicensingData : LicensingDataProcessor
    {
        private string token;
        private SymmetricKeyData keyData;

        public LicensingData(string token, SymmetricKeyData keyData)
        {
            this.token = token;
            this.keyData = keyData;
        }

        public void Process()
        {
            DecryptedToken decToken = new DecryptedToken(token, keyData);
            XmlDocument doc = decToken.Get();
            base.Process(doc);
            
        }
    }
    
}
