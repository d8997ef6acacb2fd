/*
 * Items repository for native formula records that adds nothing to the generic subroutine items
 * repository, passing its data repository and event aggregator straight to the base.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskFormulaItemsRepository : TaskSubroutinesItemsRepository<TASKFORMULA>,
        ITaskFormulaItemsRepository
    {
        public TaskFormulaItemsRepository(ITaskFormulasDataRepository dataRepository, ITaskSubroutineEventAggregator eventAggregator)
            : base(dataRepository, eventAggregator)
        {
        }
    }
}
