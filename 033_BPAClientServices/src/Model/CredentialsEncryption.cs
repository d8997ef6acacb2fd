/*
 * Turns one password into three encrypted outputs through an injected IDataEncryption.
 */
namespace BPAClientServices.Model
{
    public class CredentialsEncryption : ICredentialsEncryption
    {
        private const string SrcString = "Flummery";
        private readonly IDataEncryption _dataEncryption;

        public CredentialsEncryption(IDataEncryption dataEncryption)
        {
            _dataEncryption = dataEncryption;
        }

        public void Encrypt(string password, out string pwd1, out string pwd2, out string pwd3D)
        {
            // pwd1 is the password-based hex encryption of the fixed source string, which is then
            // wrapped with 3DES.
            var pwd1AsHex = _dataEncryption.EncryptHex(SrcString, password);
            var pwd1Encrypt = _dataEncryption.Encrypt3DES(pwd1AsHex, "<ENCRYPTION_KEY>");
            pwd1 = pwd1Encrypt;

            var pwd3DEncrypt = _dataEncryption.Encrypt3DES("<ENCRYPTION_KEY>", password);
            pwd3D = pwd3DEncrypt;

            // pwd2 re-encrypts the pwd3D result, so pwd3D must be computed first.
            var pwd2Encrypt = _dataEncryption.Encrypt3DES(pwd3DEncrypt, "<ENCRYPTION_KEY>");
            pwd2 = pwd2Encrypt;
        }
    }
}
