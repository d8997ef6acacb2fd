/*
 * Gives typed access to the parsed headers XML of a TKSX file: config-store entries under
 * stores/config, file records under filesIndex, and the sequences element. Every lookup searches
 * the in-memory tree, so edits made through returned elements or ConfigStoreEntryHeader wrappers
 * change that tree directly. Flush passes the whole tree to the save callback given at
 * construction; TksxHeadersSection supplies its SaveHeaders there, which writes the tree back into
 * the file. Nothing reaches the file before Flush.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
	internal class TksxHeaders: ITksxHeaders
	{
		private readonly XElement _rawHeadersDocument;
		private readonly IEntryIdPrettyFormatter _entryIdFormatter;
		private readonly Action<XElement> _saveHeadersRawDocument;
		private readonly ConfigStoreEntryHeaderFactory _storeEntryHeaderFactory;
		private readonly ILookupXStore _lookupStore;

		public TksxHeaders(
			XElement rawHeadersDocument,
			IEntryIdPrettyFormatter entryIdFormatter,
			Action<XElement> saveHeadersRawDocument,
			ConfigStoreEntryHeaderFactory storeEntryHeaderFactory,
			ILookupXStore lookupStore,
			EntryHeaderFactory entryHeaderFactory
			)
		{
			_rawHeadersDocument = rawHeadersDocument;
			_entryIdFormatter = entryIdFormatter;
			_saveHeadersRawDocument = saveHeadersRawDocument;
			_storeEntryHeaderFactory = storeEntryHeaderFactory;
			_lookupStore = lookupStore;
		}

		public XElement RawHeaders => _rawHeadersDocument;

		/// <summary>
		/// Searches every descendant entry of stores/config, so nested child entries are found too.
		/// Ids are compared as exact strings against entryId.ToString(). The first match in
		/// document order is returned, or null when none matches.
		/// </summary>
		public XElement GetRawConfigStoreEntryHeaderByIdOrDefault(IEntryId entryId)
		{
			var entryElementAsAstring = entryId.ToString();
			var attr = _rawHeadersDocument
				.Elements("stores")
				.Elements("config")
				.Descendants("entry")
				.Where(f =>
				{
					var a = f.Attribute("id");
					// Elements without an id attribute are skipped instead of causing a null
					// dereference.
					if (a == null) return false;
					return a.Value == entryElementAsAstring;
				}).FirstOrDefault();
			return attr;
		}

		public IConfigStoreEntryHeader GetConfigStoreEntryHeaderByIdOrDefault(IEntryId entryId)
		{
			var entryT = GetRawConfigStoreEntryHeaderByIdOrDefault(entryId);
            if (entryT == null) return null;
			// The factory wraps the raw element, giving callers the ConfigStoreEntryHeader view of
			// the same node.
			return _storeEntryHeaderFactory(entryT);
		}

		/// <summary>
		/// Throwing variant of the lookup above; the message shows the id as rendered by the pretty
		/// formatter.
		/// </summary>
		public IConfigStoreEntryHeader GetConfigStoreEntryHeaderById(IEntryId entryId)
		{
			var entry = GetConfigStoreEntryHeaderByIdOrDefault(entryId);
			if (entry == null)
				throw new ApplicationException("Cannot find elementy by xpath: " + _entryIdFormatter.ToString(entryId));
			return entry;
		}

		public XElement GetFileHeaderById(string fileId)
		{
			// Guid.Parse throws FormatException on malformed text, before any search runs.
			return GetFileHeaderById(Guid.Parse(fileId));
		}

		public XElement GetFileHeaderById(Guid fileId)
		{
			// Guid.ToString() yields the lower-case hyphenated form without braces, so the id
			// attribute has to be stored in that exact form to match.
			var fileIdAsString = fileId.ToString();
			var rawHeaders = _rawHeadersDocument
				.Elements("filesIndex")
				.Elements("file")
				.Where(f =>
				{
					var a = f.Attribute("id");
					if (a == null) return false;
					return a.Value == fileIdAsString;
				})
				.FirstOrDefault();

			// A missing file record is treated as an error, unlike the config-entry lookup, which
			// has an OrDefault variant.
			if (rawHeaders == null)
				throw new ApplicationException($"Cannot get file header: {fileId}");
			return rawHeaders;
		}

		/// <summary>
		/// Returns the last file element in document order, or null when filesIndex is absent or
		/// holds no file elements.
		/// </summary>
		public XElement GetLastFileHeaderElementOrDefault()
		{
			var rawHeaders = _rawHeadersDocument
				.Elements("filesIndex")
				.Elements("file")
				.LastOrDefault();
			return rawHeaders;
		}

		/// <summary>
		/// This getter and the two below return null when their section is missing, instead of
		/// throwing.
		/// </summary>
		public XElement GetFilesIndex()
		{
			var rawHeaders = _rawHeadersDocument
				.Elements("filesIndex")
				.FirstOrDefault();
			return rawHeaders;
		}

		public XElement GetConfigStoreRoot()
		{
			var config = _rawHeadersDocument
				.Elements("stores")
				.Elements("config")
				.FirstOrDefault();
			return config;
		}

		public XElement GetSequencesRoot()
		{
			var sequences = _rawHeadersDocument
								.Elements("sequences")
								.FirstOrDefault();
			return sequences;
		}

		public void Flush()
		{
			_saveHeadersRawDocument(_rawHeadersDocument);
		}
	}
}
