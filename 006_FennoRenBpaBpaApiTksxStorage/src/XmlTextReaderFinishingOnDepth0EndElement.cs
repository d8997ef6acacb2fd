using System.Xml;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// Passes an XML reader through until the first top-level element is complete, then reports
    /// the end of the document, so an element can be read out of the middle of a larger file.
    /// </summary>
    internal class XmlTextReaderFinishingOnDepth0EndElement : XmlReader
    {
        private readonly XmlReader _inner;
        private bool _finishAfterCurrent;
        private bool _finished;

        public XmlTextReaderFinishingOnDepth0EndElement(XmlReader reader)
        {
            _inner = reader;
        }

        public override bool Read()
        {
            if (_finished || _finishAfterCurrent)
            {
                _finished = true;
                return false;
            }

            var result = _inner.Read();
            if (result && _inner.Depth == 0 &&
                (_inner.NodeType == XmlNodeType.EndElement || (_inner.NodeType == XmlNodeType.Element && _inner.IsEmptyElement)))
            {
                _finishAfterCurrent = true;
            }
            return result;
        }

        public override ReadState ReadState => _finished ? ReadState.EndOfFile : _inner.ReadState;
        public override bool EOF => _finished || _inner.EOF;
        public override XmlNodeType NodeType => _finished ? XmlNodeType.None : _inner.NodeType;
        public override int AttributeCount => _inner.AttributeCount;
        public override string BaseURI => _inner.BaseURI;
        public override int Depth => _inner.Depth;
        public override bool IsEmptyElement => _inner.IsEmptyElement;
        public override string LocalName => _inner.LocalName;
        public override string NamespaceURI => _inner.NamespaceURI;
        public override XmlNameTable NameTable => _inner.NameTable;
        public override string Prefix => _inner.Prefix;
        public override string Value => _inner.Value;
        public override string GetAttribute(int i) => _inner.GetAttribute(i);
        public override string GetAttribute(string name) => _inner.GetAttribute(name);
        public override string GetAttribute(string name, string namespaceURI) => _inner.GetAttribute(name, namespaceURI);
        public override string LookupNamespace(string prefix) => _inner.LookupNamespace(prefix);
        public override bool MoveToAttribute(string name) => _inner.MoveToAttribute(name);
        public override bool MoveToAttribute(string name, string ns) => _inner.MoveToAttribute(name, ns);
        public override bool MoveToElement() => _inner.MoveToElement();
        public override bool MoveToFirstAttribute() => _inner.MoveToFirstAttribute();
        public override bool MoveToNextAttribute() => _inner.MoveToNextAttribute();
        public override bool ReadAttributeValue() => _inner.ReadAttributeValue();
        public override void ResolveEntity() => _inner.ResolveEntity();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
