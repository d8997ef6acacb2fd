/*
 * Encrypts strings to Base64 and back with Rijndael in CBC mode. The 256-bit key is derived by
 * Rfc2898DeriveBytes from the class's fixed password and salt, and a fixed IV is used. Both
 * methods derive the key from the same three fields, so text decrypts only while those fields stay
 * unchanged. Encrypt pads with zero bytes, while Decrypt turns padding off and strips trailing NUL
 * characters instead.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BPAClientServices
{
	public static class Crutil
	{
		private static readonly string _passwordHash = "PASSWORD_PLACEHOLDER";
		private static readonly string _saltKey = "SALT_PLACEHOLDER";
		/// <summary>
		/// The IV string becomes ASCII bytes, so it must stay 16 characters to match Rijndael's
		/// default 128-bit block.
		/// </summary>
		private static readonly string _vIKey = "IV_PLACEHOLDER__";

		public static string Encrypt(string pt)
		{
			// Null passes through as null in both directions rather than throwing.
			if (pt == null) return null;
			byte[] tb = Encoding.UTF8.GetBytes(pt);
			// GetBytes(32) yields a 256-bit key, and the default iteration count applies, so
			// Decrypt must build the deriver the same way to get identical bytes.
			byte[] kb = new Rfc2898DeriveBytes(_passwordHash, Encoding.ASCII.GetBytes(_saltKey)).GetBytes(32);
			RijndaelManaged rmc = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
			ICryptoTransform ct = rmc.CreateEncryptor(kb, Encoding.ASCII.GetBytes(_vIKey));
			byte[] eb;
			using (MemoryStream mStream = new MemoryStream())
			{
				using (CryptoStream cStream = new CryptoStream(mStream, ct, CryptoStreamMode.Write))
				{
					cStream.Write(tb, 0, tb.Length);
					// FlushFinalBlock writes the zero-padded last block; copying the buffer before
					// it would drop that block.
					cStream.FlushFinalBlock();
					eb = mStream.ToArray();
					cStream.Close();
				}
				mStream.Close();
			}
			return Convert.ToBase64String(eb);
		}

		public static string Decrypt(string et)
		{
			if (et == null) return null;
			byte[] eb = Convert.FromBase64String(et);
			byte[] kb = null;
			using (Rfc2898DeriveBytes r = new Rfc2898DeriveBytes(_passwordHash, Encoding.ASCII.GetBytes(_saltKey)))
			    kb = r.GetBytes(32);

			using (var rmc = new RijndaelManaged())
			{
				rmc.Mode = CipherMode.CBC;
				rmc.Padding = PaddingMode.None;
				using (ICryptoTransform ct = rmc.CreateDecryptor(kb, Encoding.ASCII.GetBytes(_vIKey)))
				{
				    using (MemoryStream mStream = new MemoryStream(eb))
				    {
				        using (CryptoStream cStream = new CryptoStream(mStream, ct, CryptoStreamMode.Read))
				        {
				            byte[] pb = new byte[eb.Length];
				            int dc = cStream.Read(pb, 0, pb.Length);
				            mStream.Close();
				            cStream.Close();
				            // Trimming NULs removes Encrypt's zero padding, so a plaintext that
				            // itself ended in NUL characters comes back without them.
				            return Encoding.UTF8.GetString(pb, 0, dc).TrimEnd("\0".ToCharArray());
				        }
				    }
				}
			}
		}
	}
}
