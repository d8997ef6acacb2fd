using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxHeaders
    {
        /// <summary>
        /// Find Config Store header based on the id path
        /// </summary>
        /// <param name="entryId">Id path to search for the headers</param>
        /// <returns>Returns null if nothing is found, otherwise InnerFile header with the found id</returns>
        IConfigStoreEntryHeader GetConfigStoreEntryHeaderByIdOrDefault(IEntryId entryId);

        /// <summary>
        /// Like the method above, but returns the raw element, or null when none is found.
        /// </summary>
        XElement GetRawConfigStoreEntryHeaderByIdOrDefault(IEntryId entryId);

        /// <summary>
        /// Finds an inner file header by guid or by string id.
        /// </summary>
        System.Xml.Linq.XElement GetFileHeaderById(System.Guid fileId);

        System.Xml.Linq.XElement GetFileHeaderById(string fileId);

        /// <summary>
        /// Unlike the OrDefault variant, this is not documented to return null.
        /// </summary>
        IConfigStoreEntryHeader GetConfigStoreEntryHeaderById(IEntryId entryId);

        /// <summary>
        /// Returns null when there are no file headers.
        /// </summary>
        System.Xml.Linq.XElement GetLastFileHeaderElementOrDefault();

        System.Xml.Linq.XElement RawHeaders { get; }

        /// <summary>
        /// The files index, config store root and sequences root are distinct subtrees of
        /// RawHeaders.
        /// </summary>
        System.Xml.Linq.XElement GetFilesIndex();

        System.Xml.Linq.XElement GetConfigStoreRoot();

        System.Xml.Linq.XElement GetSequencesRoot();

        /// <summary>
        /// Persists the changed headers.
        /// </summary>
        void Flush();
    }
}
