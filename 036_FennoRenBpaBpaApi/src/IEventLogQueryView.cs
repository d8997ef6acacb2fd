namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Allows for custom queries to be sent against BPA server. Use <see cref="NewXXXXCondition"/>
    ///     methods to get different type of filters
    /// </summary>
    public interface IEventLogQueryView
    {
        /// <summary>
        ///     Gets <see cref="IEventQueryNumberCondition"/> for ID value.
        /// </summary>
        IEventQueryNumberCondition EventIdCondition();

        /// <summary>
        ///     Gets the <see cref="IEventQueryEnumCondition"/> of <see cref="IEventLogCategory"/> instance.
        /// </summary>
        IEventQueryEnumCondition<IEventLogCategory> NewEventCategoryCondition();

        /// <summary>
        ///     Gets the <see cref="IEventQueryEnumCondition"/> of <see cref="IEventLogType"/> instance.
        /// </summary>
        IEventQueryEnumCondition<IEventLogType> NewEventTypeCondition();

        /// <summary>
        ///     Gets new <see cref="IEventQueryTextCondition"/> for 
        ///     <see cref="IEventLogEntry.Description"/>  value.
        /// </summary>
        IEventQueryTextCondition NewEventDescriptionCondition();

        /// <summary>
        ///     Gets new <see cref="IEventQueryTextCondition"/> for <see cref="IEventLogEntry.Source"/> 
        ///     value.
        /// </summary>
        IEventQueryTextCondition NewEventSourceCondition();

        /// <summary>
        ///     Gets new <see cref="IEventQueryDateTimeCondition"/> for
        ///     <see cref="IEventLogEntry.Time"/> value.
        /// </summary>
        IEventQueryDateTimeCondition NewEventTimeCondition();

        /// <summary>
        ///     Gets new <see cref="IEventQueryNumberCondition"/> for <see cref="IEventLogEntry.HResult"/> value.
        /// </summary>
        IEventQueryNumberCondition NewResultCodeCondition();

        /// <summary>
        ///     Gets new <see cref="IEventQueryNumberCondition"/> for <see cref="IEventLogEntry.EventId"/> value.
        /// </summary>
        IEventQueryNumberCondition NewStepIdCondition();

        /// <summary>
        ///     Gets new <see cref="IEventQueryNumberCondition"/> for <see cref="IEventLogEntry.TaskId"/> value.
        /// </summary>
        IEventQueryNumberCondition NewTaskIdCondition();

        /// <summary>
        ///     Gets new <see cref="IEventQueryNumberCondition"/> for <see cref="IEventLogEntry.TaskInstanceId"/>
        ///      value.
        /// </summary>
        IEventQueryNumberCondition NewTaskInstanceId();

        /// <summary>
        ///     Creates <see cref="IEventQueryCompoundCondition"/> object wich will be linked with Logical AND to all the <see cref="IEventQueryConditionBase"/> sended as parameter.
        /// </summary>
        /// <param name="conditions"> Must contains atleast one <see cref="IEventQueryConditionBase"/> object. </param>
        /// <returns> <see cref="IEventQueryCompoundCondition"/> object wich allows modify all the added <see cref="IEventLogQueryView"/> conditions with logical and </returns>
        IEventQueryCompoundCondition NewLogicalAndCondition(
            params IEventQueryConditionBase[] conditions);

        /// <summary>
        ///     Creates <see cref="IEventQueryCompoundCondition"/> object wich will be linked with Logical OR to all the <see cref="IEventQueryConditionBase"/> sended as parameter.
        /// </summary>
        /// <param name="conditions"> Must contains atleast one <see cref="IEventQueryConditionBase"/> object. </param>
        /// <returns> <see cref="IEventQueryCompoundCondition"/> object wich allows modify all the added <see cref="IEventLogQueryView"/> conditions with logical or </returns>
        IEventQueryCompoundCondition NewLogicalOrCondition(
            params IEventQueryConditionBase[] conditions);

        /// <summary>
        ///     Gets the entries for custom query from the server.
        /// </summary>
        /// <param name="conditionBase">
        ///     Basic Condition for query. Use for filtering the result.
        /// </param>
        IEventEntriesCollection GetEntries(
            IEventQueryConditionBase conditionBase);
    }
}
