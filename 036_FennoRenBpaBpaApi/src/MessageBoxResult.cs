namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Numbered 1 to 7 in the common message box order.
    /// </summary>
    public enum MessageBoxResult
    {
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7,
        // The names other callers use.
        buttonOK = OK,
    }
}
