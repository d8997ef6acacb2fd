using System;
using System.Xml.Linq;
using System.Xml.XPath;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// Manages data store access in a memory efficient way.
    /// 
    /// The entry storage consists of the data sections and header sections.
    /// Each data section contains individual entries that represent all the
    /// folders and procedures.
    /// 
    /// Entry storage maintaintains caching mechanism and all the read and write operations
    /// are cached in memory and are flushed / modified only when required.
    /// </summary>
    internal class EntryContentStore : IEntryContentStore
    {
        /// <summary>
        /// Currently loaded file data (XElement).
        /// </summary>
        private XElement _currentlyLoadedInnerFileDataElement;
        
        /// <summary>
        /// Currently loaded file header (XElement).
        /// </summary>
        private XElement _currentlyLoadedInnerFileHeader;

        /// <summary>
        /// Stores changes to the underlying inner file.
        /// </summary>
        private readonly IInnerFileStore _innerFileStore;

        /// <inheritdoc />
        public event Action OnBeforePhysicalFileTouching
        {
            add => _innerFileStore.OnBeforePhysicalFileTouching += value;
            remove => _innerFileStore.OnBeforePhysicalFileTouching -= value;
        }

        /// <summary>
        /// Cretes a new entry content store.
        /// </summary>
        public EntryContentStore(IInnerFileStore innerFileStore)
        {
            _innerFileStore = innerFileStore;
        }

        /// <inheritdoc />
        public XElement Load(
            XElement fileHeader
        )
        {
            // Returns the cached data element directly, so changes the caller makes to it are
            // written with the next flush.
            LoadAndFlushOldIfRequired(fileHeader);
            return _currentlyLoadedInnerFileDataElement;
        }

        /// <inheritdoc />
        public void Save(
            XElement targetInnerFileHeader,
            XElement entryContent
        )
        {
            // A header with no raw data is treated as a new inner file: the current one is flushed
            // and an empty data element is started without reading from disk.
            if (targetInnerFileHeader.RawDataLength() == 0)
            {
                FlushCurrentInnerFileIfPossible();
                _currentlyLoadedInnerFileHeader = targetInnerFileHeader;
                _currentlyLoadedInnerFileDataElement = new XElement("data");
            }
            else
            {
                LoadAndFlushOldIfRequired(targetInnerFileHeader);
            }

            var existingEntry = _currentlyLoadedInnerFileDataElement.XPathSelectElement(
                $"/entry[@id='{entryContent.Id()}']"
            );
            if (existingEntry != null)
            {
                var previousEntryStringLength = existingEntry.AsStringLength();
                var newEntryStringLength = entryContent.AsStringLength();
                existingEntry.ReplaceWith(entryContent);
                // The raw length is kept as a running total of the unformatted entry strings. For
                // example, 500 - 120 + 150 = 530.
                targetInnerFileHeader.SetRawDataLength(targetInnerFileHeader.RawDataLength() - previousEntryStringLength + newEntryStringLength);
            }
            else
            {
                _currentlyLoadedInnerFileDataElement.Add(entryContent);
                targetInnerFileHeader.SetRawDataLength(targetInnerFileHeader.RawDataLength() + entryContent.AsStringLength());
            }
        }

        /// <inheritdoc />
        public void Delete(
            XElement fileHeader,
            XElement entryHeader
        )
        {
            LoadAndFlushOldIfRequired(fileHeader);
            var xpathEntry = $"/entry[@id='{entryHeader.Id()}']";
            var existingEntry = _currentlyLoadedInnerFileDataElement.XPathSelectElement(
                xpathEntry
            );
            if (existingEntry != null)
            {
                // The new length is computed before Remove, while the entry can still be measured.
                var updatedFileRawDataLength = _currentlyLoadedInnerFileHeader.RawDataLength() - existingEntry.AsStringLength();
                existingEntry.Remove();
                _currentlyLoadedInnerFileHeader.SetRawDataLength(updatedFileRawDataLength);
            }
        }

        /// <inheritdoc />
        public void Flush()
        {
            FlushCurrentInnerFileIfPossible();
        }

        /// <summary>
        /// Flushes any inner file cahced changes to the underlying inner file.
        /// </summary>
        private void FlushCurrentFileIfRequired(XElement fileHeader)
        {
            if (_currentlyLoadedInnerFileHeader != null &&
                fileHeader.Id() != _currentlyLoadedInnerFileHeader.Id())
            {
                FlushCurrentInnerFile();
            }
        }

        /// <summary>
        /// Flushes any inner file cahced changes to the underlying inner file.
        /// </summary>
        private void FlushCurrentInnerFileIfPossible()
        {
            if (_currentlyLoadedInnerFileHeader != null)
            {
                FlushCurrentInnerFile();
            }
        }

        /// <summary>
        /// Loads new file header if required. If other file was loaded before, it will be also flushed to the underlying inner file.
        /// </summary>
        private void LoadAndFlushOldIfRequired(XElement fileHeader)
        {
            // Only one inner file is cached at a time. Switching to another id writes the cached
            // one back before loading the new one.
            if (_currentlyLoadedInnerFileHeader == null)
            {
                LoadCurrentFile(fileHeader);
            } else if (fileHeader.Id() != _currentlyLoadedInnerFileHeader.Id())
            {
                FlushCurrentInnerFile();
                LoadCurrentFile(fileHeader);
            }
            // After the first branch the cached id always matches, so this block does not run
            // again.
            if (_currentlyLoadedInnerFileHeader == null || fileHeader.Id() != _currentlyLoadedInnerFileHeader.Id())
            {
                FlushCurrentFileIfRequired(fileHeader);
                LoadCurrentFile(fileHeader);
            }
        }

        /// <summary>
        /// Flushes given file to the underlying inner file.
        /// </summary>
        private void FlushCurrentInnerFile()
        {
            _innerFileStore.FlushCurrentInnerFile(
                _currentlyLoadedInnerFileHeader,
                _currentlyLoadedInnerFileDataElement
            );
            // An inner file left without entries is removed from the file and its header from the
            // headers; it is no longer loaded, so a later flush does not remove it a second time.
            if (_currentlyLoadedInnerFileHeader.Parent == null)
            {
                _currentlyLoadedInnerFileHeader = null;
                _currentlyLoadedInnerFileDataElement = null;
            }
        }

        /// <summary>
        /// Loads inner file into the memory.
        /// </summary>
        /// <param name="fileHeader"></param>
        private void LoadCurrentFile(XElement fileHeader)
        {
            _currentlyLoadedInnerFileDataElement = _innerFileStore.LoadFileDataElement(fileHeader);
            _currentlyLoadedInnerFileHeader = fileHeader;
        }
    }
}
