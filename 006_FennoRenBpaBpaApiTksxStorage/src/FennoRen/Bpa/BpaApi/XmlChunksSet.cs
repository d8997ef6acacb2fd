/*
 * Builds the stored XML for an entry: a chunksSet root with one Base64 chunk child per chunk and
 * the user data as a dwUserData attribute. This is the same chunk shape that AllEntriesNative
 * reads back through /chunksSet/chunk.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class XmlChunksSet: IXmlChunksSet
    {
        public XElement ToXElement(IEntryChunksSet entryChunksSet, uint dwUserData)
        {
            XElement xElement = new XElement("chunksSet");
            foreach (string chunkName in entryChunksSet.GetChunkNames())
            {
                XElement xElement2 = new XElement("chunk", new XAttribute("name", chunkName), new XAttribute("type", "native"), Convert.ToBase64String(entryChunksSet.GetChunk(chunkName)));
                xElement.Add(xElement2);
            }

            // For example, dwUserData 5 yields dwUserData="5" on the root, after the chunk
            // children.
            xElement.Add(new XAttribute("dwUserData", dwUserData));
            return xElement;
        }
    }
}
