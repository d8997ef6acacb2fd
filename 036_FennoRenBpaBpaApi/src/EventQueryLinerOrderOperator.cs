namespace FennoRen.Bpa.BpaApi
{

    /// <summary>
    ///     Stellt die Operatoren die <see cref="EventQueryCompoundCondition"/> bereit.
    /// </summary>
    public enum EventQueryLinerOrderOperator: int
    {
        /// <summary>
        ///     Gibt ein gleich als Filter.
        /// </summary>
        EqualToValue=0, 
        /// <summary>
        ///     Gibt an, dass der Wert größer und nicht gleich sein muss.
        /// </summary>
        GreaterThenValue=1, 
        /// <summary>
        ///     Gibt an, dass der Werte kleiner und nicht gleich seinen muss
        /// </summary>
        LessThenValue=2,
        /// <summary>
        ///     Gibt an, dass der Werte größer oder gleich seinen muss.
        /// </summary>
        GreaterOrEqualThenValue=3, 
        /// <summary>
        ///     Gibt an, dass der Wert kleiner oder gleich seinen muss
        /// </summary>
        LessOrEqualThenValue=4,
        // The names other callers use.
        Equal = EqualToValue,
        GreaterThan = GreaterThenValue,
        LessThan = LessThenValue,
        GreaterThanOrEqual = GreaterOrEqualThenValue,
        LessThanOrEqual = LessOrEqualThenValue,
    }
}
