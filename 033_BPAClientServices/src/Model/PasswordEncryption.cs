/*
 * Converts stored password text to and from SecureString through the injected 3DES helper, using a
 * fixed key.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace BPAClientServices.Model
{
	public class PasswordEncryption : IPasswordEncryption
	{
		private readonly IDataEncryption _dataEncryption;

		public PasswordEncryption(IDataEncryption dataEncryption)
		{
			_dataEncryption = dataEncryption;
		}

		public SecureString Decrypt(string passwordEnc)
		{
			// Empty input gives an empty SecureString without calling the decryptor.
			if (passwordEnc.Length == 0)
				return new SecureString();

			try
			{
				var pwdString = _dataEncryption.Decrypt3DES(passwordEnc, "<ENCRYPTION_KEY>");
				unsafe
				{
					// The decrypted string is pinned so its characters can be copied straight into
					// the SecureString.
					fixed (char* fChars = pwdString)
						return new SecureString(fChars, pwdString.Length);
				}
			}
			catch (Exception)
			{
				// Any decryption failure yields null, so callers must tell null apart from empty.
				return null;
			}
		}

		public string Encrypt(SecureString pwd)
		{
			if (pwd == null)
				return null;

			// As in Decrypt, null maps to null and empty maps to empty.
			if (pwd.Length == 0)
				return string.Empty;

			var valuePtr = Marshal.SecureStringToBSTR(pwd);
			var plainTextPwd = string.Empty;
			try
			{
				plainTextPwd = Marshal.PtrToStringAuto(valuePtr);
			}
			finally
			{
				// The BSTR is zeroed before being freed, whether or not the conversion succeeded.
				Marshal.ZeroFreeBSTR(valuePtr);
			}

			// The key is the first argument here, unlike in Decrypt3DES.
			var encodedPwdStr = _dataEncryption.Encrypt3DES("<ENCRYPTION_KEY>", plainTextPwd);
			return encodedPwdStr;
		}
	}
}
