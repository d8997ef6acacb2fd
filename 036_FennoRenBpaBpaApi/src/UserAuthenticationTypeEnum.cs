namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    public enum UserAuthenticationTypeEnum
    {
        /// <summary>
        /// How a user signs in.
        /// </summary>
        UAT_WINDOWS = 0,
        UAT_TASKCENTRE = 1
    }
    // ReSharper restore InconsistentNaming
}
