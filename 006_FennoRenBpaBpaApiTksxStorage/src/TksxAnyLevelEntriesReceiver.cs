/*
 * Defines two storage layers. An entry content store loads, saves and deletes entry XML through
 * inner file headers, and flushes. An inner file store loads and flushes an inner file's data
 * element. Both raise an event before the physical file is touched.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IEntryContentStore
    {
        XElement Load(XElement sourceInnerFileHeader);

        void Save(XElement targetInnerFileHeader, XElement entryContent);

        void Delete(XElement targetInnerFileHeader, XElement entryHeader);

        void Flush();

        event System.Action OnBeforePhysicalFileTouching;
    }

    interface IInnerFileStore
    {
        void FlushCurrentInnerFile(XElement targetFileHeader, XElement targetFileData);

        XElement LoadFileDataElement(XElement targetFileHeader);

        event System.Action OnBeforePhysicalFileTouching;
    }
}
