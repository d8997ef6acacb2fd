/*
 * Holds a connection's name, GUID, deletable flag and default flag, all fixed at construction;
 * ToString appends a fixed suffix to the name when the default flag is set.
 */
namespace solbetor.Models
{
    public class ConnectionInfo
    {
        private readonly string _name;
        private readonly System.Guid _guid;
        private readonly bool _deletable;
        private readonly bool _default;
        /// <summary>
        /// Both flags are true when omitted, so a connection built from only a name and GUID is
        /// treated as the default and its ToString gets the suffix.
        /// </summary>
        public ConnectionInfo(
            string name, System.Guid guid, bool deletable = true, bool default_connection = true)
        {
            _name = name;
            _guid = guid;
            _deletable = deletable;
            _default = default_connection;
        }

        public string Name => _name;

        public System.Guid Guid => _guid;

        public bool Deletable => _deletable;

        public bool Default => _default;

        public override string ToString()
        {
            // Hard coded value not localised
            string default_connection_suffix = "(Use for legacy task import)";
            return ((Default) ? $"{Name} {default_connection_suffix}" : Name);
        }
    }
}
