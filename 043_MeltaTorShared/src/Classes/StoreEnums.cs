namespace MeltaTor.Shared.Classes
{
    /// <summary>Kind of store the server uses (read back by StoreHelper.GetStoreMode).</summary>
    public enum StoreMode
    {
        Unknown,
        Internal,
        SQL
    }

    public enum ServerMode
    {
        Standalone,
        ResiliencePair
    }

    public enum ServerType
    {
        Master,
        Slave
    }

    public enum SqlAuthenticationMode
    {
        NotEntered,
        Windows,
        SQL
    }

    /// <summary>What has to happen to the services after a change; a higher level includes the lower.</summary>
    public enum RequestedRestartLevel
    {
        None,
        Start,
        Restart
    }
}
