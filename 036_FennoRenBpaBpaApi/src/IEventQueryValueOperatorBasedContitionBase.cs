namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A specific value and operator based condition
    /// </summary>
    /// <typeparam name="TOperator">Type of the underlying operator type</typeparam>
    /// <typeparam name="TValue">Type of the underlying value type</typeparam>
    public interface IEventQueryValueOperatorBasedContitionBase<TOperator, TValue> : IEventQueryValueBasedContitionBase<TValue>
    {
        /// <summary>
        /// Gets or sets the comparison operator (e.g. equal, less, greater or something like that)
        /// </summary>
        TOperator Operator { get; set; }
    }
}
