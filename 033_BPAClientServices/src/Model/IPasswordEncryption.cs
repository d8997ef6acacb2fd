namespace BPAClientServices.Model
{
  using System.Security;

  /// <summary>
  /// Command pattern for authentication service
  /// </summary>
  public interface IPasswordEncryption
  {
    /// <summary>
    /// Decrypt reverses Encrypt, and the password stays in a SecureString.
    /// </summary>
    string Encrypt(SecureString arg);
    SecureString Decrypt(string passwordEnc);
  }
}
