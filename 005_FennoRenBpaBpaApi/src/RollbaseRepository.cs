namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// The application platform connector's (040) connections: an Integration Tool SDK tool whose
    /// global class is its ToolGlobal and step config class its ToolConfig; each connection names
    /// its server in ServerName.
    /// </summary>
    class RollbaseRepository : ItsdknBasedRepositoryBase<ItsdknToolConnection>
    {
        public RollbaseRepository(ItsdknBasedRepositoryBaseArgs args)
            : base(GLOBAL_ID, CONFIG_ID, XML_KEY,
                (src, dst) => dst.Parameters.ServerName = (string)src.Element("ServerName"),
                (src, dst) => dst.SetElementValue("ServerName", src.Parameters.ServerName),
                args)
        {}

        private const string GLOBAL_ID = "{EBF6EAF5-6FAD-43EE-BA79-65CF1024DF7E}";
        private const string CONFIG_ID = "{310D7999-EA28-4CC7-9AA3-910D0952297F}";
    }
}
