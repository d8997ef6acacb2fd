namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming
    public enum UserScriptPermissionBitsEnum
    {
        /// <summary>
        /// Permission bits, each a power of two.
        /// </summary>
        UFS_NONE = 0,
        UFS_OBJECTS_SAFE_FOR_SCRIPTING = 1,
        UFS_SELECTED_OBJECTS = 2,
        UFS_ALL_OBJECTS = 4,
        // The names other callers use.
        NO_OBJECT = UFS_NONE,
        ALL_OBJECTS = UFS_ALL_OBJECTS,
    }
    // ReSharper restore InconsistentNaming
}
