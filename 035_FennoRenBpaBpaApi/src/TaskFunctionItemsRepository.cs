/*
 * Items repository for native function records that adds nothing to the generic subroutine items
 * repository, passing its data repository and event aggregator straight to the base.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskFunctionItemsRepository : TaskSubroutinesItemsRepository<TASKFUNCTION_DOMAIN>,
        ITaskFunctionItemsRepository
    {
        public TaskFunctionItemsRepository(ITaskFunctionsDataRepository dataRepository, ITaskSubroutineEventAggregator eventAggregator)
            : base(dataRepository, eventAggregator)
        {
        }
    }
}
