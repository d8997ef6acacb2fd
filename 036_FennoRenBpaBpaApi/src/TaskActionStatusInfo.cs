namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    public enum TaskActionStatusInfo
    {
        /// <summary>
        /// Run states; Crashed and Aborted are both failures with different causes.
        /// </summary>
        IW_STATUS_PENDING = 0,
        IW_STATUS_PROCESSING = 1,
        IW_STATUS_COMPLETE = 2,
        IW_STATUS_CRASHED = 3,
        IW_STATUS_ABORTED = 4
    }
    // ReSharper restore InconsistentNaming
}
