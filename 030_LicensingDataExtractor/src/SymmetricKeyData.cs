namespace LicensingDataExtractor
{
    /// <summary>
    /// do not remove, this is used!
    /// </summary>
    public class SymmetricKeyData
    {
        /// <summary>
        /// Key and IV are public fields that callers fill in directly.
        /// </summary>
        public byte[] Key;
        public byte[] IV;
    }
}
