/*
 * Assembles the function collection for one task from injected factory delegates. One call builds
 * a data repository over the task's chunk set, a new event aggregator, and an items repository
 * that shares both. It then builds the creation service and the TaskFunctions collection. Each is
 * given a delegate that wraps native TASKFUNCTION_DOMAIN data into function objects tied to that
 * same items repository.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class SpecializedTaskFunctionsFactory : ITaskFunctionsFactory
    {
        public SpecializedTaskFunctionsFactory(TaskFunctionsFactory taskFunctionsFactory,
                TaskFunctionsDataRepositoryFactory dataRepositoryFactory,
                TaskFunctionItemsRepositoryFactory itemsRepositoryFactory,
                Func<ITaskSubroutineEventAggregator> aggregatorFactory,
                TaskFunctionFactory objectFactory,
                TaskSubroutineCreationServiceFactory<ITaskFunction, TASKFUNCTION_DOMAIN> formulaCreatorFactory)
        {
            this._taskFunctionsFactory = taskFunctionsFactory;
            this._dataRepositoryFactory = dataRepositoryFactory;
            this._itemsRepositoryFactory = itemsRepositoryFactory;
            this._aggregatorFactory = aggregatorFactory;
            this._objectFactory = objectFactory;
            this._functionCreatorFactory = formulaCreatorFactory;
        }

        public ITaskFunctions CreateTaskFunctions(Func<ITaskChunksSet> getModel)
        {
            var dataRepository = this._dataRepositoryFactory(getModel);
            // Each call gets its own aggregator, shared only through the items repository built
            // next.
            var aggregator = this._aggregatorFactory();
            var itemsRepository = this._itemsRepositoryFactory(dataRepository, aggregator);
 
            // Both the creation service and the collection wrap native data with the same items
            // repository, so newly created functions and those listed from storage persist through
            // one place.
            var creationService = this._functionCreatorFactory((nativeData) => this._objectFactory(nativeData, itemsRepository));
            var formulas = this._taskFunctionsFactory(dataRepository, (nativeData) => this._objectFactory(nativeData, itemsRepository), creationService);
            return formulas;
        }

        private readonly TaskFunctionsFactory _taskFunctionsFactory;
        private readonly TaskFunctionsDataRepositoryFactory _dataRepositoryFactory;
        private readonly TaskFunctionItemsRepositoryFactory _itemsRepositoryFactory;
        private readonly Func<ITaskSubroutineEventAggregator> _aggregatorFactory;
        private readonly TaskFunctionFactory _objectFactory;
        private readonly TaskSubroutineCreationServiceFactory<ITaskFunction, TASKFUNCTION_DOMAIN> _functionCreatorFactory;
    }
}
