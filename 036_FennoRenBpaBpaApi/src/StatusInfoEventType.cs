namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    public enum StatusInfoEventType
    {
        /// <summary>
        /// Kind of change carried by a status event.
        /// </summary>
        IW_EVENT_TYPE_ADDITION = 0,
        IW_EVENT_TYPE_UPDATE = 1,
        IW_EVENT_TYPE_DELETION = 2,
        // The name the admin client uses.
        Delete = IW_EVENT_TYPE_DELETION
    }
    // ReSharper restore InconsistentNaming
}
