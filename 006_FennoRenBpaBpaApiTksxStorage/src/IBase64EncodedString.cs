/*
 * Wraps a string that exposes both its Base64 form and its decoded text; the factory's flag tells
 * whether the input string is already encoded.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IBase64EncodedString Base64EncodedStringFactory(string value, bool isEncoded);

    internal interface IBase64EncodedString
    {
        string DecodeValue();

        string Base64EncodedValue { get; }
    }
}
