/*
 * Defines a step that adds an incoming entry's XML data under a new parent header and returns an
 * element.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxFileAddEntryProcedure
    {
        System.Xml.Linq.XElement Execute(System.Xml.Linq.XElement incommingEntryDataElement, IConfigStoreEntryHeader newParentHeader);
    }
}
