using System;
using System.IO;
using System.Xml;

namespace LicensingDataExtractor
{
    /// <summary>
    /// Base of the part extractors: data is the part's content as Base64 text, which decodes to
    /// the part's bytes and, for XML parts, to a document in the licensing namespace.
    /// </summary>
    public abstract class Extractor
    {
        protected string data;
        protected ILicenseStorage storage;

        protected Extractor(string data, ILicenseStorage storage)
        {
            this.data = data;
            this.storage = storage;
        }

        public byte[] Bytes => Convert.FromBase64String(data);

        /// <summary>
        /// Parsed again from data on every read, so a changed data is always the one read.
        /// </summary>
        public XmlDocument Xml
        {
            get
            {
                var doc = new XmlDocument();
                using (var stream = new MemoryStream(Bytes))
                {
                    doc.Load(stream);
                }
                return doc;
            }
        }

        /// <summary>
        /// Text of the named child of the document element, or null when there is none.
        /// </summary>
        public string GetValue(string name)
        {
            return GetValue(Xml.DocumentElement, name);
        }

        public string GetValue(XmlElement element, string name)
        {
            var nsmgr = XmlHelper.GetNamespaceManager(element.OwnerDocument);
            return element.SelectSingleNode("l:" + name, nsmgr)?.InnerText;
        }

        public abstract void Process();
    }
}
