using System;

namespace BPAClientServices
{
    /// <summary>
    /// Whether a tool's connections can be managed: the server supports its connection provider,
    /// and whether any connection exists. Both are asked when first read.
    /// </summary>
    public class ToolConnections
    {
        private readonly Lazy<bool> _isSupported;
        private readonly Lazy<bool> _hasAnyConnection;

        public ToolConnections(Func<bool> isSupported, Func<bool> hasAnyConnection)
        {
            _isSupported = new Lazy<bool>(isSupported);
            _hasAnyConnection = new Lazy<bool>(hasAnyConnection);
        }

        public bool IsSupported => _isSupported.Value;

        public bool HasAnyConnection => _hasAnyConnection.Value;
    }
}
