using System;

namespace Tool.Shared.Classes
{
    /// <summary>
    /// What a structure tree item was built from when a schema was loaded into the tree; kept in
    /// the item's Tag.
    /// </summary>
    [Serializable]
    public class NodeConfig
    {
        public enum NodeTypeValues
        {
            Ignore = 0,
            Object = 1,
            Field = 2
        }

        public string NodeXML { get; set; } = string.Empty;

        public string NodeName { get; set; } = string.Empty;

        public string NodePath { get; set; } = string.Empty;

        public string ParentNodePath { get; set; } = string.Empty;

        public int NodeLevel { get; set; }

        public NodeTypeValues NodeType { get; set; }
    }
}
