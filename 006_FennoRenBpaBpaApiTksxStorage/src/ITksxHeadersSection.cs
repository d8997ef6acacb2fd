/*
 * Defines locating the headers element by searching from the file's end or from its start. It also
 * reads the headers and returns the marker element's text and local name.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface ITksxHeadersSection
    {
        long LocateHeadersElementFromEnd();

        long LocateHeadersElementFromStart();
        ITksxHeaders GetHeaders();

        string GetHeaderMarkerElementAsString();

        string GetHeaderMarkerLocalName();
    }
}
