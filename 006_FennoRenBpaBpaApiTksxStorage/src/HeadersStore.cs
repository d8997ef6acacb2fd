using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class HeadersStore : IHeadersStore
    {
        /// <summary>
        /// A textual header marker to be placed within the TKSX file.
        /// Seems to be random, but will hardly repeat inside the XML file as textual content.
        /// </summary>
        private const string HEADERS_MARKER = "D230E8BC30BC4EC4BD78C9936AA50490-headers-marker";

        /// <summary>
        /// A textual header marker element to be placed within the TKSX file.
        /// Marks the start of headers element in TKSX file.
        /// </summary>
        private const string HEADERS_MARKER_ELEMENT = "<!--" + HEADERS_MARKER + "-->";

        /// <summary>
        /// Getter function for the TKSX raw file.
        /// </summary>
        private readonly Func<IRawTksxFile> _getRawTksxFile;

        /// <summary>
        /// Used to read file content in reverse direction.
        /// </summary>
        private readonly ReversedStreamFactory _reversedStreamFactory;

        /// <summary>
        /// Raw data pattern searching utility.
        /// </summary>
        private readonly IBinaryPatternSearch _binaryPatternSearch;

        /// <summary>
        /// Cretes new XML reader.
        /// </summary>
        private readonly ISpecializedXmlTextReaderFactory _xmlReaderFactory;

        /// <summary>
        /// Last saved headers; Cached for optimization purpose.
        /// </summary>
        private string _cachedHeaders;

        /// <summary>
        /// Indicates whether the headers were saved but are still not updated to the file.
        /// </summary>
        private bool _updateUndelayingFileRequired;

        /// <summary>
        /// Cretes new entries store.
        /// </summary>
        public HeadersStore(
            Func<IRawTksxFile> getRawTksxFile,
            ReversedStreamFactory reversedStreamFactory,
            IBinaryPatternSearch binaryPatternSearch,
            ISpecializedXmlTextReaderFactory xmlReaderFactory
        )
        {
            _getRawTksxFile = getRawTksxFile;
            _reversedStreamFactory = reversedStreamFactory;
            _binaryPatternSearch = binaryPatternSearch;
            _xmlReaderFactory = xmlReaderFactory;
        }

        /// <inheritdoc />
        public void Flush()
        {
            // Writes to disk only when WriteAll saw changed content since creation; the cached
            // string is parsed again for the write.
            if (_cachedHeaders != null && _updateUndelayingFileRequired)
            {
                SaveHeaders(XElement.Parse(_cachedHeaders));
            }
        }

        /// <inheritdoc />
        public void WriteAll(XElement headersElement)
        {
            var updatedHeadersContent = headersElement.ToString();

            // Once set, the flag stays set, so later writes of identical content still leave a
            // pending flush.
            if (!_updateUndelayingFileRequired && _cachedHeaders != updatedHeadersContent)
            {
                _updateUndelayingFileRequired = true;
            }
            _cachedHeaders = updatedHeadersContent;
        }

        /// <inheritdoc />
        public XElement ReadAll()
        {
            if (_cachedHeaders != null)
            {
                return XElement.Parse(_cachedHeaders);
            }

            var headers = GetHeaders();

            // The file is read a second time here. The cache holds the indented string form, so a
            // later ReadAll returns a new parse of it.
            _cachedHeaders = GetHeaders().ToString();
            return headers;
        }

        /// <summary>
        /// Detects the position of the headers marker element within the file.
        /// Marker element indicates the starting point of the headers element within the file
        /// that Bpa uses as a file file header.
        /// </summary>
        private long LocateHeadersElement()
        {
            long markerOffset;
            using (var fileStream = _getRawTksxFile().OpenAllContent())
            using (var reversedStream = _reversedStreamFactory(fileStream))
            {
                // Searches backwards, so the last marker in the file wins. The returned offset is
                // counted from the end of the stream.
                markerOffset = _binaryPatternSearch.FindPattern(
                    reversedStream,
                    Enumerable.Reverse(Encoding.ASCII.GetBytes(HEADERS_MARKER_ELEMENT)).ToArray()
                );
            }
            if (markerOffset < 0)
            {
                throw new ApplicationException("Cannot find the headers marker in TKSX file");
            }
            return markerOffset;
        }

        /// <summary>
        /// Gets the headers element.
        /// </summary>
        /// <returns></returns>
        private XElement GetHeaders()
        {
            var markerOffset = LocateHeadersElement();
            using (var fileStream = _getRawTksxFile().OpenAllContent())
            {
                var streamLength = fileStream.Length;
                // Converts the offset from the end into a position from the start. This relies on
                // the reversed stream reporting where the marker begins.
                var headersSearchOffset = streamLength - markerOffset;
                fileStream.Position = headersSearchOffset;
                // The Position assignment appears twice; one is enough.
                fileStream.Position = headersSearchOffset;
                using (var xmlReader = _xmlReaderFactory.CreatePartialXmlReader(fileStream))
                {
                    var xDocument = XDocument.Load(xmlReader);
                    var xElement = xDocument.Elements("headers").FirstOrDefault();
                    return xElement;
                }
            }
        }

        /// <summary>
        /// Saves headers element at the end of stream.
        /// </summary>
        private void SaveHeaders(
            XElement rawHeadersDocument
        )
        {
            // Everything from the marker to the end of the file is rewritten, so the headers are
            // always the final part of the file.
            var markerOffset = LocateHeadersElement();

            using (
                var inMemoryHeadersStream = new MemoryStream()
            )
            {
                var writerSettings = new XmlWriterSettings
                {
                    Encoding = Encoding.ASCII,
                    Indent = false,
                    CloseOutput = false,
                    OmitXmlDeclaration = true
                };
                using (var xmlWriter = XmlWriter.Create(inMemoryHeadersStream, writerSettings))
                {
                    rawHeadersDocument.Save(xmlWriter);
                }
                // The root closing tag is part of what gets rewritten, because OverwriteToEnd
                // drops the old tail that held it.
                var tksxRootClosingTag = Encoding.ASCII.GetBytes("</tksx>");
                inMemoryHeadersStream.Write(tksxRootClosingTag, 0, tksxRootClosingTag.Length);
                inMemoryHeadersStream.Position = 0;
                _getRawTksxFile().OverwriteToEnd(
                    markerOffset,
                    inMemoryHeadersStream
                );
            }
        }
    }
}
