namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming

    public enum VariableType
    {
        /// <summary>
        /// Value gaps are fixed; keep the numbers.
        /// </summary>
        Variant = 0,
        Password = 5,
        Datafile = 0x0100,
        // The names other callers use.
        NONE = Variant,
        TASKVARIABLETYPE_PASSWORD = Password,
        TASKVARIABLETYPE_DATAFILE = Datafile,
        DataFile = Datafile,
        Script = 0x0200,
    }
}
