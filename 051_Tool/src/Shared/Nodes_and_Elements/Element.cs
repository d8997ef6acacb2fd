/*
 * Holds the XSD type of a simple-typed item next to the name and occurrence bounds kept by
 * BaseNode. The type is parsed from a name when the item is created, saved and restored under the
 * "Type" key, and copied in CopyFrom so that Clone keeps it.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Schema;
using Tool.Shared.Helpers;

namespace Tool.Shared.Nodes_and_Elements
{
    /// <summary>
    /// A simple-typed element of the output structure; it can only hold attributes.
    /// </summary>
    [Serializable]
    public class Element : BaseNode
    {
        /// <summary>
        /// String until a constructor or the Type setter says otherwise.
        /// </summary>
        private XmlTypeCode _type = XmlTypeCode.String;

        public Element()
            : this("Element", "string", "1", "1")
        {
        }

        public Element(string name, string type, string minOccurs, string maxOccurs)
            : base(name, minOccurs, maxOccurs)
        {
            // "xs:int" and "int" both give Int, while an empty or unknown name gives String.
            _type = XmlDataTypeUtils.StringToXmlDataType(type);
        }

        protected Element(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Serialize writes this value as an int under the same key.
            _type = (XmlTypeCode)info.GetInt32("Type");
        }

        protected override void Serialize(SerializationInfo si, StreamingContext context)
        {
            base.Serialize(si, context);
            si.AddValue("Type", (int)_type);
        }

        protected override void CopyFrom(BaseNode other)
        {
            base.CopyFrom(other);
            // Clone creates the copy through Activator with this item's runtime type, so when
            // called from there, other is an Element too.
            _type = ((Element)other)._type;
        }

        [Category("Definition")]
        [DisplayName("Type")]
        [TypeConverter(typeof(XmlDataTypeConverter))]
        public XmlTypeCode Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
