using System;
using System.Runtime.Serialization;

namespace Tool.Shared.Nodes_and_Elements
{
    /// <summary>
    /// A complex element of the output structure: it holds elements, attributes and other nodes.
    /// </summary>
    [Serializable]
    public class Node : BaseNode
    {
        public Node()
            : this("Node", "1", "1")
        {
        }

        public Node(string name, string minOccurs, string maxOccurs)
            : base(name, minOccurs, maxOccurs)
        {
        }

        protected Node(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
