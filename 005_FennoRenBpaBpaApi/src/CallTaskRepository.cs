using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// The Call Task tool's (019) connections: an Integration Tool SDK tool whose global class is
    /// its ToolGlobal; each connection names the server it calls in ServerAddress.
    /// </summary>
    class CallTaskRepository : ItsdknBasedRepositoryBase<ItsdknToolConnection>
    {
        public CallTaskRepository(ItsdknBasedRepositoryBaseArgs args)
            : base(GLOBAL_ID, CONFIG_ID, XML_KEY,
                (src, dst) => dst.Parameters.ServerName = (string)src.Element("ServerAddress"),
                (src, dst) => dst.SetElementValue("ServerAddress", src.Parameters.ServerName),
                args)
        {}

        private const string GLOBAL_ID = "{16579287-169C-4D83-8D3F-1B91AE573826}";
        // The tool's ToolConfig has no fixed GUID in its code (the SDK reads the one .NET gives the
        // type), so no step config class id is known here.
        private static readonly string CONFIG_ID = Guid.Empty.ToString("B");
    }
}
