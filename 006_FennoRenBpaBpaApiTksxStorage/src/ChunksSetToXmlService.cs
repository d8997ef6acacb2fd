/*
 * Serialises a chunk set to a chunksSet element with one chunk child per chunk, holding its Base64
 * content. The LKP1 and LKP2 chunks are also collected as lookup values and returned with the XML.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class ChunksSetToXmlService : IChunksSetToXmlService
    {
        private readonly ITksxValueEncodingService _tksxValueEncodingService;
        private readonly Base64EncodedStringFactory _base64EncodedStringFactory;

        public ChunksSetToXmlService(ITksxValueEncodingService tksxValueEncodingService, Base64EncodedStringFactory base64EncodedStringFactory)
        {
            _tksxValueEncodingService = tksxValueEncodingService;
            _base64EncodedStringFactory = base64EncodedStringFactory;
        }

        public (XElement Xml, Dictionary<string, IBase64EncodedString> Lookups) ToXml(IEntryChunksSet entryChunksSet)
        {
            var lookups = new Dictionary<string, IBase64EncodedString>();

            XElement xElement = new XElement("chunksSet");
            foreach (string chunkName in entryChunksSet.GetChunkNames())
            {
                // Each chunk is encoded once, and the same string serves as the XML text and as
                // any lookup value.
                string value = _tksxValueEncodingService.Encode(entryChunksSet.GetChunk(chunkName));
                XElement val = new XElement("chunk", new XAttribute("name", chunkName), new XAttribute("type", "native"), value);

                switch (chunkName)
                {
                    case "LKP1":
                    case "LKP2":
                        // The true flag marks the value as already Base64, so Base64EncodedString
                        // keeps it without encoding it again. An entry with neither chunk returns
                        // an empty dictionary.
                        lookups[chunkName] = _base64EncodedStringFactory(value, true);
                        break;
                }

                xElement.Add(val);
            }
            return (Xml: xElement, Lookups: lookups);
        }
    }
}
