/*
 * Creates an XML reader over a stream and wraps it with the injected factory; judging by that
 * factory's name, the wrapper ends reading when the root element closes.
 */
using System.IO;
using System.Xml;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class SpecializedXmlTextReaderFactory : ISpecializedXmlTextReaderFactory {
        private readonly XmlTextReaderFinishingOnDepth0EndElementFactory _xmlTextReaderFinishingOnDepth0EndElementFactory;

        public SpecializedXmlTextReaderFactory(XmlTextReaderFinishingOnDepth0EndElementFactory xmlTextReaderFinishingOnDepth0EndElementFactory) {
            _xmlTextReaderFinishingOnDepth0EndElementFactory = xmlTextReaderFinishingOnDepth0EndElementFactory;
        }

        public XmlReader CreatePartialXmlReader(Stream stream) {
            var reader = XmlReader.Create(stream);
            // The inner reader uses default settings and is given straight to the delegate.
            return _xmlTextReaderFinishingOnDepth0EndElementFactory(
                reader);
        }
    }
}
