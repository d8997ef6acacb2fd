namespace FennoRen.Bpa.BpaApi
{
    // ReSharper disable InconsistentNaming

    public enum VariableParameterType
    {
        /// <summary>
        /// In and Out give 3 for InOut.
        /// </summary>
        NotParameter = 0,
        In = 1,
        Out = 2,
        InOut = 3,
        // The name the admin client uses for a variable that is no parameter.
        Local = NotParameter,
        // The names other callers use.
        None = NotParameter,
        Input = In,
        Output = Out,
        InputOutput = InOut,
    }
}
