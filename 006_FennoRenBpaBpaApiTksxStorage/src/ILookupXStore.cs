/*
 * Defines inserting a dictionary of Base64-wrapped lookup values into a given XML element.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface ILookupXStore
    {
        void InsertLookupData(
            System.Xml.Linq.XElement element, System.Collections.Generic.Dictionary<string, IBase64EncodedString> dataLookup);
    }
}
