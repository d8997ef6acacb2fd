/*
 * Exposes an XML element named "entry" or "config" as an entry header, reading its id, file id and
 * the LKP1/LKP2 lookup attributes on demand, so later edits to the element show through. The
 * parent header is not stored. Each Parent call wraps the element's XML parent through the
 * injected factory, which gives null at the top level. Lookup values are handed to the Base64
 * string factory marked as already encoded. Equality and hashing follow the wrapped element, so
 * wrappers created separately for the same element compare equal.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class EntryHeaderXElementBased : IEntryHeader {
        private XElement _rawEntryHeaderElement;
        private readonly ISpecializedEntryHeaderFactory _entryHeaderFactory;
        private readonly Base64EncodedStringFactory _base64EncodedStringFactory;

        public EntryHeaderXElementBased(
            XElement rawEntryHeaderElement,
            ISpecializedEntryHeaderFactory entryHeaderFactory,
            Base64EncodedStringFactory base64EncodedStringFactory
        ) {
            _base64EncodedStringFactory = base64EncodedStringFactory;
            if (rawEntryHeaderElement == null) {
                throw new ArgumentNullException("rawEntryHeaderElement");
            }

            // Only the local name is checked, so an "entry" or "config" element in any XML
            // namespace is accepted; any other element name throws before the element is stored.
            if (rawEntryHeaderElement.Name.LocalName != "entry" && rawEntryHeaderElement.Name.LocalName != "config") {
                throw new ArgumentException(
                    "rawEntryHeaderElement should be entry/config but it's: " + rawEntryHeaderElement.Name.LocalName);
            }

            _rawEntryHeaderElement = rawEntryHeaderElement;
            _entryHeaderFactory = entryHeaderFactory;
        }

        public string Id() {
            return _rawEntryHeaderElement.Id();
        }

        public bool HasId() {
            return _rawEntryHeaderElement.Attribute("id") != null;
        }

        public IEntryHeader Parent {
            get {
                // empty in case of top-level
                if (_rawEntryHeaderElement.Parent != null) {
                    // A new wrapper is created on every access. Callers that compare parents rely
                    // on Equals below, not on reference identity.
                    return _entryHeaderFactory.NewEntryHeader(_rawEntryHeaderElement.Parent);
                }
                return null;
            }
        }

        public bool HasFileId() {
            return _rawEntryHeaderElement.Attribute("fileId") != null;
        }

        public string FileId() {
            return _rawEntryHeaderElement.FileId();
        }

        /// <summary>
        /// A missing attribute passes null to the factory; how the factory handles null is up to
        /// that delegate.
        /// </summary>
        public IBase64EncodedString Lookup1() {
            return _base64EncodedStringFactory(_rawEntryHeaderElement.Attribute("LKP1")?.Value, 
                                               isEncoded: true);
        }

        public IBase64EncodedString Lookup2() {
            return _base64EncodedStringFactory(_rawEntryHeaderElement.Attribute("LKP2")?.Value, 
                                               isEncoded: true);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) {
                return true;
            }

            if (obj is EntryHeaderXElementBased) {
                var other = (EntryHeaderXElementBased)obj;
                // XElement does not override Equals, so this is reference equality: two headers
                // are equal only when they wrap the same element instance, not merely elements
                // with the same content.
                return _rawEntryHeaderElement.Equals(other._rawEntryHeaderElement);
            }

            return base.Equals(obj);
        }

        public override int GetHashCode() {
            return _rawEntryHeaderElement.GetHashCode();
        }

        public override string ToString() {
            return "EntryHeader: " + _rawEntryHeaderElement.ToString();
        }
    }
}
