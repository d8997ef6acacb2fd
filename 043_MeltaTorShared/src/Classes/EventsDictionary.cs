namespace MeltaTor.Shared.Classes
{
    /// <summary>
    /// Event names every component flow knows; add-ins derive their own dictionaries from it.
    /// Each value equals its constant name, so flows switch on the string.
    /// </summary>
    public class EventsDictionaryBase
    {
        public const string REQUEST_REFRESHING_DATA = "REQUEST_REFRESHING_DATA";
        public const string UPGRADE = "UPGRADE";
        public const string AFTERUPGRADE = "AFTERUPGRADE";
        public const string UNINSTALLATION = "UNINSTALLATION";
        public const string PERFORM_MAINTENANCE = "PERFORM_MAINTENANCE";
        public const string SAVE_CHANGES = "SAVE_CHANGES";
    }

    public class EventsDictionary : EventsDictionaryBase
    {
    }
}
