namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Exception object class enumeration
    /// </summary>
    public enum ServerOutOfLicensesExceptionObjectClass
    {
        /// <summary>
        /// Task class ID.
        /// </summary>
        Task = 0x00000000
    }
}
