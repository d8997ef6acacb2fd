using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FennoRen.Bpa.BpaApi
{
    class SecurityController
    {
        public string Encrypt(string key, string data)
        {
            var keys = GetHashKeys(key);
            var res = EncryptStringToBytesAes(data, keys[0], keys[1]);
            return res;
        }

        public string Decrypt(string key, string data)
        {
            var keys = GetHashKeys(key);
            try
            {
                var res = DecryptStringFromBytesAes(data, keys[0], keys[1]);
                return res;
            }
            catch (CryptographicException e)
            {
                throw new ArgumentException("Invalid password", e);
            }
        }
        
        private byte[][] GetHashKeys(string key)
        {
            byte[][] result = new byte[2][];
            Encoding enc = Encoding.UTF8;

            using (SHA256 sha2 = new SHA256CryptoServiceProvider())
            {
                byte[] rawKey = enc.GetBytes(key);
                byte[] rawIV = enc.GetBytes(key);

                byte[] hashKey = sha2.ComputeHash(rawKey);
                byte[] hashIV = sha2.ComputeHash(rawIV);

                /* Modification for the IV hash size. */
                Array.Resize(ref hashIV, 16);

                result[0] = hashKey;
                result[1] = hashIV;

                return result;
            }
        }

        static string EncryptStringToBytesAes(string plainText, byte[] Key, byte[] IV)
        {
            /* Check arguments. */
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");

            byte[] encrypted;
            /* Create an AesManaged object with the specified key and IV. */
            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                /* Create an encryptor to perform the stream transform. */
                using (var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV))
                {
                    /* Create the streams used for encryption. */
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                /* Write all data to the stream. */
                                swEncrypt.Write(plainText);
                            }

                            encrypted = msEncrypt.ToArray();
                        }
                    }
                }
            }


            /* Return the encrypted bytes from the memory stream. */
            return Convert.ToBase64String(encrypted);
        }

        static string DecryptStringFromBytesAes(string cipherTextString, byte[] Key, byte[] IV)
        {
            /* Check arguments. */
            byte[] cipherText = Convert.FromBase64String(cipherTextString);
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");

            /* Declare the string used to hold the decrypted text. */
            string plaintext = null;

            /* Create an Aes object with the specified key and IV. */
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                /* Create a decryptor to perform the stream transform. */
                using (var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV))
                {
                    /* Create the streams used for decryption. */
                    using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                /* Read the decrypted bytes from the decrypting stream and place them in a string. */
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }

            }

            return plaintext;
        }
    }
}
