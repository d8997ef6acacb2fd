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
        Datafile = 0x0100
    }
}
