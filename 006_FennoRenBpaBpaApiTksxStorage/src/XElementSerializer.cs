/*
 * Converts an element to a compact text form and back. ToString writes the XML without formatting,
 * turns it into UTF-8 bytes, passes them through the inner-file content encoder and reads the
 * result as ASCII. ToXElement runs the same steps in reverse, using the decoder.
 */
using System.IO;
using System.Text;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class XElementSerializer : IXElementSerializer
    {
        private readonly ITksxInnerFileContent _tksxInnerFileContent;

        public XElementSerializer(ITksxInnerFileContent tksxInnerFileContent)
        {
            _tksxInnerFileContent = tksxInnerFileContent;
        }

        public string ToString(XElement element)
        {
            var preprocesed = element.ToString(SaveOptions.DisableFormatting);

            // UTF-8 keeps every character and matches ASCII for ASCII-only content.
            var preprocesedAsBytes = Encoding.UTF8.GetBytes(preprocesed);

            using (var memStream = new MemoryStream())
            {
                using (var encodingStream = _tksxInnerFileContent.EncodeFileContent(preprocesedAsBytes))
                {
                    encodingStream.CopyTo(memStream);
                }
                // ASCII decoding replaces any byte above 0x7F with '?', so the round trip holds
                // only while the encoder emits ASCII bytes.
                return Encoding.ASCII.GetString(memStream.ToArray());
            }
        }

        public XElement ToXElement(string encodedElement)
        {
            var encodedElementAsBytes = Encoding.ASCII.GetBytes(encodedElement);

            using (var memStream = new MemoryStream())
            {
                _tksxInnerFileContent.DecodeInnerFileContent(encodedElementAsBytes).CopyTo(memStream);
                // The decoded bytes are read as UTF-8 to match ToString, and XElement.Parse throws
                // if they are not well-formed XML.
                return XElement.Parse(Encoding.UTF8.GetString(memStream.ToArray()));
            }
        }
    }
}
