/*
 * Converts between values and Base64 text, so bytes 01 02 03 encode to "AQID". Strings pass
 * through Encoding.Default, whose code page depends on runtime and machine.
 */
using System;
using System.Text;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxValueEncodingService : ITksxValueEncodingService
    {
        public string Encode(byte[] value)
        {
            return Convert.ToBase64String(value);
        }

        public string Encode(string value)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(value));
        }

        public string Decode(string value)
        {
            return Encoding.Default.GetString(Convert.FromBase64String(value));
        }
    }
}
