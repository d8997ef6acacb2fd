using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Tool.Shared.Nodes_and_Elements
{
    /// <summary>
    /// A node or element of the output structure tree, edited in the property grid. A rename raises
    /// NameChanged first, and a handler that cancels it keeps the old name.
    /// </summary>
    [Serializable]
    public abstract class BaseNode : TreeNode, ISerializable
    {
        public delegate void OnNameChanged(object sender, CancelEventArgs args);

        [field: NonSerialized]
        public event OnNameChanged NameChanged;

        private string _minOccurs = "1";
        private string _maxOccurs = "1";

        protected BaseNode()
        {
        }

        protected BaseNode(string name, string minOccurs, string maxOccurs)
        {
            base.Name = name;
            Text = name;
            _minOccurs = minOccurs;
            _maxOccurs = maxOccurs;
        }

        protected BaseNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            base.Name = info.GetString("ItemName");
            // Not every runtime's tree node restores its children, so they are restored here
            // when the base has not.
            if (Nodes.Count == 0)
            {
                var count = info.GetInt32("ItemChildCount");
                for (var i = 0; i < count; i++)
                {
                    Nodes.Add((TreeNode)info.GetValue("ItemChild" + i, typeof(TreeNode)));
                }
            }
            _minOccurs = info.GetString("MinOccurs");
            _maxOccurs = info.GetString("MaxOccurs");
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
            si.AddValue("ItemChildCount", Nodes.Count);
            for (var i = 0; i < Nodes.Count; i++)
            {
                si.AddValue("ItemChild" + i, Nodes[i], typeof(TreeNode));
            }
            si.AddValue("MinOccurs", _minOccurs);
            si.AddValue("MaxOccurs", _maxOccurs);
        }

        /// <summary>
        /// A copy of the item and everything below it, with its own settings.
        /// </summary>
        public override object Clone()
        {
            var copy = (BaseNode)Activator.CreateInstance(GetType());
            copy.CopyFrom(this);
            return copy;
        }

        protected virtual void CopyFrom(BaseNode other)
        {
            base.Name = other.Name;
            Text = other.Text;
            Tag = other.Tag;
            base.Checked = other.Checked;
            ForeColor = other.ForeColor;
            _minOccurs = other._minOccurs;
            _maxOccurs = other._maxOccurs;
            foreach (TreeNode child in other.Nodes)
            {
                Nodes.Add((TreeNode)child.Clone());
            }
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
                Text = value;
            }
        }

        [Category("Definition")]
        [DisplayName("minOccurs")]
        public string MinOccurs
        {
            get { return _minOccurs; }
            set { _minOccurs = value; }
        }

        [Category("Definition")]
        [DisplayName("maxOccurs")]
        public virtual string MaxOccurs
        {
            get { return _maxOccurs; }
            set { _maxOccurs = value; }
        }

        /// <summary>
        /// Whether the item passed validation; an invalid item is drawn in red.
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
