/*
 * Converts string values to and from their stored form. Values pass through unchanged unless the
 * encrypted flag is set, in which case the injected service's 3DES methods are applied.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class StringVariableValue:IStringVariableValue
    {
        private readonly IBpaDataCrypt _cryptographyServices;

        public StringVariableValue(IBpaDataCrypt cryptographyServices)
        {
            _cryptographyServices = cryptographyServices;
        }
        
        public string ToRawValue(string rawValue,bool isEncrypted = false)
        {
            string value = rawValue;
            if (isEncrypted)
            {
                value = _cryptographyServices.EncryptString3DES(value, "<ENCRYPTION_PASSPHRASE>");
            }
            return value;
        }

        public string FromRawValue(string rawValue,bool isEncrypted = false)
        {
            string value = rawValue;
            // Null or empty input is returned as it is, before any decryption is tried.
            if (string.IsNullOrEmpty(value))return value;
            if (isEncrypted)
            {
                value = _cryptographyServices.DecryptString3DES(value, string.Empty);
            }
            return value;
        }
    }

}
