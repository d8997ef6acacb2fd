namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    public enum UserAuthenticationTypeEnum
    {
        /// <summary>
        /// How a user signs in.
        /// </summary>
        UAT_WINDOWS = 0,
        UAT_TASKCENTRE = 1,
        // The names other callers use.
        UserAuthenticationType_WindowsNT = UAT_WINDOWS,
        UAT_NT = UAT_WINDOWS,
        UserAuthenticationType_Internal = UAT_TASKCENTRE,
        UAT_BPA = UAT_TASKCENTRE,
        AT_INTERNAL = UAT_TASKCENTRE,
    }
    // ReSharper restore InconsistentNaming
}
