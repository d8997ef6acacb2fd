/*
 * Defines converting an XML element to an encoded string and back again.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IXElementSerializer
    {
        string ToString(XElement element);

        XElement ToXElement(string encodedElement);
    }
}
