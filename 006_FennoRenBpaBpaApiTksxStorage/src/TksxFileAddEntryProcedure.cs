/*
 * Places a new entry under a parent header and stores its data in an inner file. The entry is
 * first attached as a child of the parent. Its previous and next neighbour headers, found by the
 * delegates supplied at construction, are then checked for an inner file with room for the data.
 * If one fits, the data is saved there and the entry header takes that file's id. Otherwise a new
 * inner file record is appended to the files index, the data is saved into it, and the entry takes
 * its id. Room is judged by comparing each file header's raw data length with thresholds from the
 * engine settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxFileAddEntryProcedure : ITksxFileAddEntryProcedure
    {
        private readonly ITksxEngineSettings _tksxSpecificSettings;
        private readonly ITksxHeaders _tksxHeaders;
        private readonly IEntryContentStore _entryContentStore;
        private readonly Func<XElement, IEntryHeader> _getNextEntryHeader;
        private readonly Func<XElement, IEntryHeader> _getPreviousEntryHeader;
        private readonly IGuidGenerator _guidGenerator;

        public TksxFileAddEntryProcedure(ITksxEngineSettings tksxSpecificSettings, ITksxHeaders tksxHeaders,
            IEntryContentStore entryContentStore, Func<XElement, IEntryHeader> getNextEntryHeader,
            Func<XElement, IEntryHeader> getPreviousEntryHeader, IGuidGenerator guidGenerator)
        {
            _tksxSpecificSettings = tksxSpecificSettings;
            _tksxHeaders = tksxHeaders;
            _entryContentStore = entryContentStore;
            _getNextEntryHeader = getNextEntryHeader;
            _getPreviousEntryHeader = getPreviousEntryHeader;
            _guidGenerator = guidGenerator;
        }

        /// <summary>
        /// The header is created under the new parent first, and this attached header is what the
        /// neighbour delegates receive. Its file id is set only after a target file is chosen.
        /// </summary>
        public XElement Execute(XElement incommingEntryDataElement, IConfigStoreEntryHeader newParentHeader)
        {
            var incommingEntryHeader = newParentHeader.AddChild(incommingEntryDataElement.Id(), "");
            // The incoming element's string length is computed once and added to each candidate
            // file's raw length in the size check.
            var incommingEntryDataElementAsStringLength = incommingEntryDataElement.AsStringLength();

            XElement usedTargetEntryHeader = null;

            if (WriteOnExistingNextEntry())
            {
                // On this path the new entry header is returned. The new-file path below returns
                // it as well.
                return incommingEntryHeader;
            }

            WriteOnNewEntryFile();


            if (usedTargetEntryHeader == null)
                throw new ApplicationException("Used header not set - is Add really done?");

            return usedTargetEntryHeader;

            bool WriteOnExistingNextEntry()
            {
                // Either neighbour delegate may return null. Nulls are filtered out and duplicates
                // dropped before the neighbours' file headers are fetched.
                var neighbourEntryHeaders = new[]
                    { _getPreviousEntryHeader(incommingEntryHeader), _getNextEntryHeader(incommingEntryHeader) };

                foreach (var e in neighbourEntryHeaders.Where(i => i != null).Distinct())
                {
                    var targetElementFileHeader = FindNextEntryIfDataShouldBeWrittenInExistingFile(neighbourEntryHeaders
                            .Where(i => i != null)
                            .Distinct()
                            .Select(i => _tksxHeaders.GetFileHeaderById(i.FileId())))
                        ;

                    if (targetElementFileHeader != null)
                    {
                        WriteToExistingFile(targetElementFileHeader);
                        usedTargetEntryHeader = targetElementFileHeader;
                        return true;
                    }
                }

                return false;

                XElement FindNextEntryIfDataShouldBeWrittenInExistingFile(IEnumerable<XElement> candidateElements)
                {
                    // Example: take a maximum of 1000, a minimum of 100 and an incoming length of
                    // 300, with a previous file at 500 and a next file at 50. Both pass, since 800
                    // and 350 are below 1000, and the next file sorts first because 50 is under
                    // the minimum. The comparison is strict, so a sum equal to the maximum is
                    // rejected. OrderBy is stable, so files on the same side of the minimum keep
                    // their candidate order.
                    var selectedNorNearlyEmptyFile = candidateElements
                        .Where(c => c.RawDataLength() + incommingEntryDataElementAsStringLength <
                                    _tksxSpecificSettings.MaxRawContentSizeThreshold)
                        .OrderBy(c => c.RawDataLength() < _tksxSpecificSettings.MinRawContentSizeThreshold ? 0 : 1); // order by so that nearly empty files are preferred
                    var selectedFile = selectedNorNearlyEmptyFile.FirstOrDefault();

                    return (selectedFile);
                }
            }

            void WriteToExistingFile(XElement targetElementFileHeader)
            {
                SaveContentInExistingInnerFile(incommingEntryHeader, incommingEntryDataElement,
                    targetElementFileHeader);
            }

            void WriteOnNewEntryFile()
            {
                // A fresh GUID names the record. The record is added to the files index before the
                // data is saved into it, and the entry header takes the record's id only after the
                // save.
                var newInnerFileElement = new XElement("file",
                    new XAttribute("id", _guidGenerator.NewGuid()),
                    new XAttribute("dataOffset", 0),
                    new XAttribute("rawDataLength", 0),
                    new XAttribute("dataLength", 0));

                _tksxHeaders.GetFilesIndex().Add(newInnerFileElement);

                _entryContentStore.Save(newInnerFileElement, incommingEntryDataElement);
                incommingEntryHeader.SetFileId(newInnerFileElement.Id());

                usedTargetEntryHeader = incommingEntryHeader;
            }
        }

        /// <summary>
        /// Points the entry header at the target file, then saves the data into that file.
        /// </summary>
        private void SaveContentInExistingInnerFile(XElement incommingEntryHeader, XElement incommingEntryDataElement,
            XElement targetElementFileHeader)
        {
            incommingEntryHeader.SetFileId(targetElementFileHeader.Id());
            _entryContentStore.Save(targetElementFileHeader, incommingEntryDataElement);
        }
    }
}
