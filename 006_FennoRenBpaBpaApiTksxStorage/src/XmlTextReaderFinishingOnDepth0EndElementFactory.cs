/*
 * Declares a delegate that builds a reader from an XML reader, and a factory that produces a
 * partial XML reader over a stream.
 */
using System.IO;
using System.Xml;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate XmlTextReaderFinishingOnDepth0EndElement XmlTextReaderFinishingOnDepth0EndElementFactory(XmlReader reader);

    internal interface ISpecializedXmlTextReaderFactory
    {
        XmlReader CreatePartialXmlReader(Stream stream);
    }
}
