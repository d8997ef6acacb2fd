using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Wraps functionality for manipulation with Formula from provided native structure
    /// </summary>
    internal class TaskFormula : TaskSubroutine<TASKFORMULA>, ITaskFormula
    {
        /// <summary>
        /// Adds no behaviour; it fixes the native record type and requires a formula items
        /// repository.
        /// </summary>
        public TaskFormula(TASKFORMULA nativeData,
            ITaskSubroutineEventAggregator eventAggregator,
            ITaskFormulaItemsRepository itemsRepository,
            IVbsValidator vbsValidator)
            : base(nativeData, eventAggregator, itemsRepository, vbsValidator)
        {
        }
    }
}
