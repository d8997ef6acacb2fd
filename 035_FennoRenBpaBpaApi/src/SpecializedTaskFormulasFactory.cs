/*
 * Assembles the formula collection for one task from injected factory delegates. One call builds a
 * data repository over the task's chunk set, a new event aggregator, and an items repository that
 * shares both. It then builds the creation service and the TaskFormulas collection. Each is given
 * a delegate that wraps native TASKFORMULA data into formula objects tied to that same items
 * repository.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class SpecializedTaskFormulasFactory : ITaskFormulasFactory
    {
        public SpecializedTaskFormulasFactory(TaskFormulasFactory taskFormulasFactory,
                TaskFormulasDataRepositoryFactory dataRepositoryFactory,
                TaskFormulaItemsRepositoryFactory itemsRepositoryFactory,
                Func<ITaskSubroutineEventAggregator> aggregatorFactory,
                TaskFormulaFactory objectFactory,
                TaskSubroutineCreationServiceFactory<ITaskFormula, TASKFORMULA> formulaCreatorFactory)
        {
            this._taskFormulasFactory = taskFormulasFactory;
            this._dataRepositoryFactory = dataRepositoryFactory;
            this._itemsRepositoryFactory = itemsRepositoryFactory;
            this._aggregatorFactory = aggregatorFactory;
            this._objectFactory = objectFactory;
            this._formulaCreatorFactory = formulaCreatorFactory;
        }

        public ITaskFormulas CreateTaskFormulas(Func<ITaskChunksSet> getModel)
        {
            var dataRepository = this._dataRepositoryFactory(getModel);
            // Each call gets its own aggregator, shared only through the items repository built
            // next.
            var aggregator = this._aggregatorFactory();
            var itemsRepository = this._itemsRepositoryFactory(dataRepository, aggregator);

            // The creation service and the collection get separate but identical wrapping lambdas,
            // so newly created formulas and those listed from storage work through one items
            // repository.
            var creationService = this._formulaCreatorFactory((nativeData) => this._objectFactory(nativeData, itemsRepository));
            var formulas = this._taskFormulasFactory(dataRepository, (nativeData) => this._objectFactory(nativeData, itemsRepository), creationService);
            return formulas;
        }

        private readonly TaskFormulasFactory _taskFormulasFactory;
        private readonly TaskFormulasDataRepositoryFactory _dataRepositoryFactory;
        private readonly TaskFormulaItemsRepositoryFactory _itemsRepositoryFactory;
        private readonly Func<ITaskSubroutineEventAggregator> _aggregatorFactory;
        private readonly TaskFormulaFactory _objectFactory;
        private readonly TaskSubroutineCreationServiceFactory<ITaskFormula, TASKFORMULA> _formulaCreatorFactory;
    }
}
