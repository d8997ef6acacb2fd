/*
 * Defines a wrapper over a header XML element that reads attributes, adds a child with an id and
 * file id, and removes itself.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface IConfigStoreEntryHeader
    {
        XAttribute Attribute(string name);

        XElement AddChild(string id, string fileId);

        void Remove();

        XElement Element { get; }
    }
}
