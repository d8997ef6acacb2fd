namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt die Operatoren die <see cref="EventQueryCompoundCondition"/> bereit.
    /// </summary>
    public enum EventQueryTextOperator
    {
        /// <summary>
        ///     Gibt ein gleich als Filter.
        /// </summary>
        EqualToValue, 
        /// <summary>
        ///     Gibt ein beinhaltet den Filter.
        /// </summary>
        ContainsValue, 
        /// <summary>
        ///     Gibt ein beginnt mit einem Wert.
        /// </summary>
        StartWithValue, 
        /// <summary>
        ///     Gibt an, dass es auf den Wert endet.
        /// </summary>
        EndWithValue,
        // The names other callers use.
        Equal = EqualToValue,
        Contains = ContainsValue,
        StartsWith = StartWithValue,
        EndsWith = EndWithValue,
    }
}
