/*
 * Defines encoding bytes or text into strings, and decoding strings back to text.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxValueEncodingService
    {
        string Encode(byte[] value);

        string Encode(string value);

        string Decode(string value);
    }
}
