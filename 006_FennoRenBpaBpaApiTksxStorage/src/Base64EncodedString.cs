/*
 * Holds a value in Base64 form and decodes it on request through the encoding service. The
 * constructor encodes the value unless the caller marks it as already encoded, in which case it is
 * kept as given.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class Base64EncodedString: IBase64EncodedString
    {
        private readonly ITksxValueEncodingService _tksxValueEncodingService;
        private readonly string _encodedValue;

        public Base64EncodedString(string value, bool isEncoded, ITksxValueEncodingService tksxValueEncodingService)
        {
            _tksxValueEncodingService = tksxValueEncodingService;
            
            if (isEncoded)
            {
                _encodedValue = value;
            }
            else
            {
                // Null and empty strings are stored unchanged, so DecodeValue later returns them
                // as they are without calling the service.
                _encodedValue = string.IsNullOrEmpty(value) ? value : tksxValueEncodingService.Encode(value);
            }
        }

        public string Base64EncodedValue => _encodedValue;
        public string DecodeValue()
        {
            if (!string.IsNullOrEmpty(_encodedValue))
            {
                return _tksxValueEncodingService.Decode(_encodedValue);
            }

            return _encodedValue;
        }

        public override string ToString()
        {
            return $"Base64: {_encodedValue}";
        }
    }
}
