/*
 * Writes one inner file's data element back into the raw TKSX file and reads it out again. It
 * keeps the header's dataOffset, dataLength and rawDataLength in step with the stored bytes. A
 * flush takes one of three paths. An empty data element removes the stored "file" block and
 * detaches the header. A non-empty element with dataOffset 0 is inserted as a new block before
 * "</files>". Otherwise the stored data range is overwritten in place. Text is encoded as ASCII,
 * so string lengths are used as byte counts.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class InnerFileStore : IInnerFileStore
    {
        /// <summary>
        /// Tksx file headers manager.
        /// </summary>
        private readonly ITksxHeadersSection _tksxHeadersSection;

        /// <summary>
        /// XML elements serialization services.
        /// </summary>
        private readonly IXElementSerializer _xElementSerializer;

        /// <summary>
        /// Function that returned raw tksx file.
        /// </summary>
        private readonly Func<IRawTksxFile> _getRawTksxFile;

        /// <inheritdoc />
        public event Action OnBeforePhysicalFileTouching;

        /// <summary>
        /// Cretes a new inner file store.
        /// </summary>
        public InnerFileStore(
            Func<IRawTksxFile> getRawTksxFile,
            TksxHeadersSectionFactory tksxHeadersSectionFactory,
            IXElementSerializer xElementSerializer
        )
        {
            _getRawTksxFile = getRawTksxFile;
            // The headers section is built over the same raw file getter, so both see the same
            // file.
            _tksxHeadersSection = tksxHeadersSectionFactory(getRawTksxFile);
            _xElementSerializer = xElementSerializer;
        }

        /// <inheritdoc />
        public void FlushCurrentInnerFile(
            XElement targetFileHeader,
            XElement targetFileDataElement
        )
        {
            MemoryStream ToStream(string str) => new MemoryStream(Encoding.ASCII.GetBytes(str));
            var fileId = targetFileHeader.Id();
            if (targetFileDataElement.Element("entry") == null)
            {
                // dataOffset 0 marks data never written to the file, so no bytes are removed and
                // only the header is dropped.
                if (targetFileHeader.DataOffset() != 0)
                {
                    var fileDataOffset = targetFileHeader.DataOffset();
                    var fileDataLength = targetFileHeader.DataLength();

                    var prologSuffix = "<file id=\"b9f6a4d0-c3bf-4fcf-8b56-74ee3998f1d4\">";
                    var epilogSuffix = $"</file>";

                    // The removed range covers prolog, data and epilog: with this 48-character
                    // prolog, dataOffset 1000 and dataLength 200 give a range starting at 952 with
                    // length 255.
                    var contentStart = fileDataOffset - prologSuffix.Length;
                    var contentLength = prologSuffix.Length + fileDataLength + epilogSuffix.Length;
                    using (var emptyFileStream = new MemoryStream())
                    {
                        OnBeforePhysicalFileTouching?.Invoke();
                        _getRawTksxFile().Replace(contentStart, contentLength, emptyFileStream, SeekOrigin.Begin);
                    }
                }
                // EntryContentStore notices the detached header through its null Parent and
                // unloads the file.
                targetFileHeader.Remove();
            }
            else if (targetFileHeader.DataOffset() == 0 && targetFileDataElement.Element("entry") != null)
            {
                var fileContentOffset = _tksxHeadersSection.LocateHeadersElementFromStart();
                // New blocks go just before the closing "</files>" tag, which ends where the
                // headers section begins.
                var insertAtOffset = fileContentOffset - "</files>".Length;

                var contentToInsert = _xElementSerializer.ToString(targetFileDataElement);
                var rawDataContentSize = targetFileDataElement.Element("entry").AsStringLength();

                var contentPrologSuffix = $"<file id=\"{fileId}\">";
                var contentEpilogSuffix = $"</file>";
                var contentWithSuffix = contentPrologSuffix + contentToInsert + contentEpilogSuffix;
                var rawContent = Encoding.ASCII.GetBytes(contentWithSuffix);
                using (var contentWithSuffixStream = ToStream(contentWithSuffix))
                {
                    var fileDataOffset = _getRawTksxFile().Replace(insertAtOffset, 0, contentWithSuffixStream, SeekOrigin.Begin);
                    // dataOffset is stored past the prolog, so it points at the serialized data
                    // itself, as the removal path and LoadFileDataElement expect.
                    targetFileHeader.SetDataOffset(fileDataOffset + contentPrologSuffix.Length);
                }
                targetFileHeader.SetDataLength(contentToInsert.Length);
                targetFileHeader.SetRawDataLength(rawDataContentSize);
            }
            else
            {
                var currentFileDataOffset = targetFileHeader.DataOffset();
                var currentFileDataLength = targetFileHeader.DataLength();
                var newDataRawSizeLength = targetFileDataElement.Element("entry").AsStringLength();
                var newDataSerializedContent = _xElementSerializer.ToString(targetFileDataElement);
                using (var newFileDataStream = ToStream(newDataSerializedContent))
                {
                    // The data range is replaced where it stands; dataOffset is left as is and
                    // only the lengths are updated.
                    _getRawTksxFile().Replace(currentFileDataOffset, currentFileDataLength, newFileDataStream, SeekOrigin.Begin);

                    targetFileHeader.SetDataLength(newDataSerializedContent.Length);
                    targetFileHeader.SetRawDataLength(newDataRawSizeLength);
                }
            }
        }

        /// <inheritdoc />
        public XElement LoadFileDataElement(XElement targetFileHeader)
        {
            // Reads exactly dataLength bytes from dataOffset and parses them, so both attributes
            // must describe the data without its "file" wrapper.
            var rawContent = new byte[targetFileHeader.DataLength()];
            using (var outterStream = _getRawTksxFile().OpenSubContent(targetFileHeader.DataOffset()))
            {
                outterStream.Read(rawContent, 0, rawContent.Length);
            }
            var element = _xElementSerializer.ToXElement(Encoding.ASCII.GetString(rawContent));
            return element;
        }
    }
}
