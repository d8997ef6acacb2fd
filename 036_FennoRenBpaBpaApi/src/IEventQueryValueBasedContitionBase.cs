namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A specific value based condition
    /// </summary>
    /// <typeparam name="TValue">Type of the underlying value type</typeparam>
    public interface IEventQueryValueBasedContitionBase<TValue> : IEventQueryConditionBase
    {
        /// <summary>
        /// Gets or sets the basic filter value
        /// </summary>
        TValue Value { get; set; }
    }
}
