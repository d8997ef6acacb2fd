/*
 * Declares a factory delegate that wraps a raw XML entry element as a config-store header.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IConfigStoreEntryHeader ConfigStoreEntryHeaderFactory(XElement entry);
}
