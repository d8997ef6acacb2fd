/*
 * Finds, reads and rewrites the headers block stored near the end of a TKSX file. The block is
 * found by searching backwards for an ASCII comment marker: the file content is wrapped in a
 * reversed stream and searched for the marker's bytes in reverse order, which yields an offset
 * counted from the end. GetHeaders seeks there, parses the headers with a partial XML reader and
 * wraps the result in TksxHeaders, whose flush callback is SaveHeaders. SaveHeaders looks up the
 * marker again, serializes the headers, appends the closing tksx tag and overwrites the file from
 * that offset to its end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxHeadersSection : ITksxHeadersSection
    {
        private const string HEADERS_MARKER = "D230E8BC30BC4EC4BD78C9936AA50490-headers-marker";
        /// <summary>
        /// The search matches the ASCII bytes of this whole comment, including its &lt;!-- and
        /// --&gt; delimiters, not just the bare marker text.
        /// </summary>
        private const string HEADERS_MARKER_ELEMENT = "<!--" + HEADERS_MARKER + "-->";

        private readonly Func<IRawTksxFile> _getRawTksxFile;
        private readonly TksxHeadersFactory _tksxHeadersFactory;
        private readonly ReversedStreamFactory _reversedStreamFactory;
        private readonly IBinaryPatternSearch _binaryPatternSearch;
        private readonly ISpecializedXmlTextReaderFactory _xmlReaderFactory;

        public TksxHeadersSection(
            Func<IRawTksxFile> getRawTksxFile, 
            TksxHeadersFactory tksxHeadersFactory,
            ReversedStreamFactory reversedStreamFactory,
            IBinaryPatternSearch binaryPatternSearch,
            ISpecializedXmlTextReaderFactory xmlReaderFactory
            )
        {
            _getRawTksxFile = getRawTksxFile;
            _tksxHeadersFactory = tksxHeadersFactory;
            _reversedStreamFactory = reversedStreamFactory;
            _binaryPatternSearch = binaryPatternSearch;
            _xmlReaderFactory = xmlReaderFactory;
        }

        public string GetHeaderMarkerLocalName()
        {
            return HEADERS_MARKER;
        }

        public string GetHeaderMarkerElementAsString()
        {
            return HEADERS_MARKER_ELEMENT;
        }

        public long LocateHeadersElementFromEnd()
        {
            var tksxFile = _getRawTksxFile();
            using (var allContent = tksxFile.OpenAllContent())
            using (var reversedStream = _reversedStreamFactory(allContent))
            {
                // The pattern is reversed because the stream is read backwards. A negative result
                // means the marker is absent and becomes an exception.
                var marker = _binaryPatternSearch.FindPattern(
                    reversedStream, 
                    Enumerable.Reverse(Encoding.ASCII.GetBytes(HEADERS_MARKER_ELEMENT)).ToArray()
                    );
                if(marker < 0)
                {
                    throw new ApplicationException(
						"Cannot find the headers marker in TKSX file");
               }
                return marker;
            }
        }

        public long LocateHeadersElementFromStart()
        {
            var tksxFile = _getRawTksxFile();
            using (var allContent = tksxFile.OpenAllContent())
            using (var reversedStream = _reversedStreamFactory(allContent))
            {
                // Only the length of this array is used, to step back over the marker itself.
                var beforeMarker = Encoding.ASCII.GetBytes(HEADERS_MARKER_ELEMENT);
                var marker = _binaryPatternSearch.FindPattern(
                    reversedStream,
                    Enumerable.Reverse(Encoding.ASCII.GetBytes(HEADERS_MARKER_ELEMENT)).ToArray()
                );
                if (marker < 0)
                {
                    throw new ApplicationException(
                          "Cannot find the headers marker in TKSX file");
                }

                // Example with a 1000 byte file, a result of 99 and a marker element of 56 bytes:
                // 1000 - 99 - 56 = 845.
                long headerOffset = (allContent.Length - marker - beforeMarker.Length);
                return headerOffset;
            }
        }

        public ITksxHeaders GetHeaders()
        {
            // With the 1000-byte file and result 99 from the example below, reading starts at 1000
            // - 99 = 901. That is 56 bytes after the 845 computed by
            // LocateHeadersElementFromStart, because this path does not subtract the marker
            // length.
            long headersOffsetFromEnd = LocateHeadersElementFromEnd();

            var tksxFile = _getRawTksxFile();
            using (var allContent = tksxFile.OpenAllContent())
            {
                allContent.Position = allContent.Length - headersOffsetFromEnd;
                allContent.Position = allContent.Length - headersOffsetFromEnd;
              
                // The partial reader lets XDocument.Load parse the headers section starting from
                // the current stream position.
                using(var xmlReader = _xmlReaderFactory.CreatePartialXmlReader(allContent)){
                    var rawHeadersXml = XDocument.Load(xmlReader);

                    // Only the root headers element is kept; if the parsed root has another name,
                    // the XPath yields null and TksxHeaders receives null.
                    var rawHeadersDocument = rawHeadersXml.XPathSelectElement("/headers");

                    Action<XElement> saveHeaders;
                    
                    // This closure routes TksxHeaders.Flush back to SaveHeaders on this section.
                    saveHeaders = (XElement rawHeaders) => SaveHeaders(rawHeaders);
                    return _tksxHeadersFactory(rawHeadersDocument, saveHeaders);
                }
            }
        }

        public void SaveHeaders(XElement rawHeadersDocument)
        {
            // The marker is located again on every save, so the overwrite offset reflects the file
            // as it is now, not as it was when the headers were read.
            long headersOffsetFromEnd = LocateHeadersElementFromEnd();

            using (var memoryStream = new MemoryStream())
            {
                // CloseOutput false keeps memoryStream open after the writer is disposed, so the
                // closing tag can be appended. ASCII encoding and no declaration keep the bytes
                // consistent with the ASCII marker search.
                var xmlSettings = new XmlWriterSettings
                {
                    Encoding = Encoding.ASCII,
                    Indent = false, // read-only headers format
                    CloseOutput = false,
                    OmitXmlDeclaration = true
                };
                using (var xmlWriter = XmlWriter.Create(memoryStream, xmlSettings))
                {
                    rawHeadersDocument.Save(xmlWriter);
                }
                // The overwrite reaches the end of the file, so the document's root closing tag
                // has to be written back after the headers.
                var mandatoryClosingTag = Encoding.ASCII.GetBytes("</tksx>");
                memoryStream.Write(mandatoryClosingTag, 0, mandatoryClosingTag.Length);
                // Rewinding to the start lets OverwriteToEnd read the whole serialized block.
                memoryStream.Position = 0;
                // the stream is supposed to be XML document
                // otherwise any reader might blow up
                var tksxFile = _getRawTksxFile();

                tksxFile.OverwriteToEnd(headersOffsetFromEnd, memoryStream);
            }
        }
    }
}
