namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Answer from SaveConnectionErrorHandler: throw the error or go on.
    /// </summary>
    public enum SaveConnectionErrorAction
    {
        Throw = 0,

        Continue = 1,
        // The names other callers use.
        Skip = Continue,
    }
}
