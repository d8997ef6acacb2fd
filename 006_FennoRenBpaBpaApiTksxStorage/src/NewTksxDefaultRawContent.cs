/*
 * Writes the skeleton of a new tksx file: a root element with a zero writing state, a version, a
 * UTC creation time and a checksum attribute set to the dirty marker. Inside it are an empty files
 * section, a comment holding the header marker name, and a headers section with empty indexes and
 * a default store tree. The marker name is fetched once in the constructor. SaveContent serializes
 * the document as unindented ASCII into memory, then hands the bytes to the raw file to replace
 * everything it holds.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class NewTksxDefaultRawContent : INewTksxDefaultRawContent {
        private readonly string _headerMarkerElementLocalName;

        private readonly ITksxChecksumInfo _tksxChecksumInfo;


        public NewTksxDefaultRawContent(
            TksxHeadersSectionFactory tksxHeadersSectionFactory,
            ITksxChecksumInfo tksxChecksumInfo
            ) {
            _tksxChecksumInfo = tksxChecksumInfo;
            // The factory needs a file handle source, but reading the marker name does not. A
            // delegate that throws is passed, so any attempt to open a handle here fails with
            // NotSupportedException.
            _headerMarkerElementLocalName = tksxHeadersSectionFactory
                .Invoke(() => throw new NotSupportedException()/*we don't need file handle in this case*/)
                .GetHeaderMarkerLocalName();
        }

        public void SaveContent(IRawTksxFile rawTksxFile) {
            var defaultTksxXml = BuildDefaultContent();

            using (var fileContentMemStream = new MemoryStream()) {
                using (var contentXmlWriter = XmlWriter.Create(fileContentMemStream, new XmlWriterSettings {
                    Encoding = Encoding.ASCII,
                    Indent = false,
                    CloseOutput = false
                })) {
                    defaultTksxXml.Save(contentXmlWriter);
                }
                // CloseOutput is false, so the memory stream survives disposal of the writer. It
                // is rewound because the raw file copies from the stream's current position.
                fileContentMemStream.Position = 0;

                rawTksxFile.OverwriteWithRawContent(fileContentMemStream);

            }
        }

        private XDocument BuildDefaultContent() {
            return new XDocument(

                new XElement("tksx"
                    , new XAttribute("writingState", "0")
                    , new XAttribute("version", "1.0.0.0")
                    , new XAttribute("createdAtUtc", DateTime.UtcNow)
                    , new XAttribute(_tksxChecksumInfo.TksxFileAttributeName, _tksxChecksumInfo.DirtyMarkerChecksum)
                    , new XElement("files", " ")
                    , new XComment(_headerMarkerElementLocalName)
                    , new XElement("headers"
                        , new XElement("filesIndex")
                        , new XElement("sequences")
                        , new XElement("stores"
                            , new XElement("config",
                                new XElement("entry"
                                    , new XAttribute("id", "[ET_USER:ETGUID_UNKNOWN:0]")
                                    , new XElement("entry", new XAttribute("id", "[ET_FOLDER:ETGUID_FOLDER:2]"))
                                    , new XElement("entry", new XAttribute("id", "[ET_GLOBALROOT:ETGUID_GLOBALROOT:0]"))
                                    )
                                )
                        )
                    )
                )
            );
        }
    }
}
