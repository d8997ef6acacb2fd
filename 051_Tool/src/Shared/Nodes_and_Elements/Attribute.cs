using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Schema;
using Tool.Shared.Helpers;

namespace Tool.Shared.Nodes_and_Elements
{
    /// <summary>
    /// An attribute of a node or element of the output structure. Like BaseNode, a rename raises
    /// NameChanged first and a cancelled rename keeps the old name.
    /// </summary>
    [Serializable]
    public class Attribute : TreeNode, ISerializable
    {
        public delegate void OnNameChanged(object sender, CancelEventArgs args);

        [field: NonSerialized]
        public event OnNameChanged NameChanged;

        private XmlTypeCode _type;

        public Attribute()
            : this("Attribute", XmlTypeCode.String)
        {
        }

        public Attribute(string name, XmlTypeCode type)
        {
            base.Name = name;
            Text = "@" + name;
            _type = type;
        }

        protected Attribute(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            base.Name = info.GetString("ItemName");
            _type = (XmlTypeCode)info.GetInt32("Type");
        }

        /// <summary>
        /// Goes through Serialize, so the item's own settings are written with the tree node's.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo si, StreamingContext context)
        {
            Serialize(si, context);
        }

        protected override void Serialize(SerializationInfo si, StreamingContext context)
        {
            base.Serialize(si, context);
            si.AddValue("ItemName", base.Name);
            si.AddValue("Type", (int)_type);
        }

        public override object Clone()
        {
            return new Attribute(Name, _type) { Tag = Tag, Checked = Checked };
        }

        [Category("Definition")]
        [DisplayName("Name")]
        public new string Name
        {
            get { return base.Name; }
            set
            {
                if (value == base.Name)
                {
                    return;
                }

                var args = new CancelEventArgs();
                NameChanged?.Invoke(this, args);
                if (args.Cancel)
                {
                    return;
                }

                base.Name = value;
                Text = "@" + value;
            }
        }

        [Category("Definition")]
        [DisplayName("Type")]
        [TypeConverter(typeof(XmlDataTypeConverter))]
        public XmlTypeCode Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Whether the attribute passed validation; an invalid one is drawn in red.
        /// </summary>
        [Browsable(false)]
        public new bool Checked
        {
            get { return base.Checked; }
            set
            {
                base.Checked = value;
                ForeColor = value ? System.Drawing.SystemColors.WindowText : System.Drawing.Color.Red;
            }
        }
    }
}
