using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <remarks>
    /// Status message of a single runtime step of the automation that is send to clients. Unknown what Name is used for (initial value is the current step name) but its best to ignore it.
    /// </remarks>
    public interface IActionStatusInfo
    {
        /// <summary>
        /// The id known by in the AAE UI control terminal but not in design studio. Use TaskInstance and StepEntryId to identify the step.
        /// </summary>
        Guid ActionInstance { get; }
        /// <summary>
        /// The identifier of the automation instance.
        /// </summary>
        Guid TaskInstance { get; }
        /// <summary>
        /// See remarks.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Nullable, so either timestamp may be absent.
        /// </summary>
        DateTime? Started { get; }
        DateTime? Finished { get; }
        /// <summary>
        /// Together with TaskInstance this identifies the step, as the ActionInstance comment
        /// advises.
        /// </summary>
        IEntryId StepEntryId { get; }
        TaskActionStatusInfo Status { get; }
        string Description { get; }
        
    }

}
