/*
 * Assembles the variables collection for one task from per-task repositories. Every repository
 * gets the same getModel delegate, so each call reads and writes whatever task chunk set that
 * delegate returns at the time. The creation service and the collection build variables the same
 * way. Each variable gets a chunk set over its native config data, whose value is fetched from the
 * value repository by the variable's guidInstance, together with the shared configuration items
 * and value repositories.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi
{
    internal class SpecializedTaskVariablesFactory : ITaskVariablesFactory
    {
        private readonly TaskVariableConfigurationDataRepositoryFactory _configurationRepositoryFactory;
        private readonly TaskVariableValueDataRepositoryFactory _valueRepositoryFactory;
        private readonly TaskVariablesItemsRepositoryFactory _configurationItemsRepositoryFactory;
        private readonly TaskVariableCreationServiceFactory _variableCreationServiceFactory;
        private readonly TaskVariableFactory _objectFactory;
        private readonly TaskVariablesFactory _taskVariablesFactory;
        private readonly TaskVariableChunksSetFactory _taskVariableChunksSetFactory;

        public SpecializedTaskVariablesFactory(TaskVariableConfigurationDataRepositoryFactory configRepositoryFactory,
            TaskVariableValueDataRepositoryFactory valueRepositoryFactory,
            TaskVariablesItemsRepositoryFactory itemsRepositoryFactory, TaskVariableFactory objectFactory,
            TaskVariableCreationServiceFactory variableCreationServiceFactory,
            TaskVariablesFactory taskVariablesFactory,
            TaskVariableChunksSetFactory taskVariableChunksSetFactory
        )
        {
            _configurationRepositoryFactory = configRepositoryFactory;
            _valueRepositoryFactory = valueRepositoryFactory;
            _configurationItemsRepositoryFactory = itemsRepositoryFactory;
            _variableCreationServiceFactory = variableCreationServiceFactory;
            _objectFactory = objectFactory;
            _taskVariablesFactory = taskVariablesFactory;
            _taskVariableChunksSetFactory = taskVariableChunksSetFactory;
        }

        public ITaskVariables CreateTaskVariables(IEntryId ownerTaskid, Func<ITaskChunksSet> getModel)
        {
            // These repositories are built once per call and shared by every variable this
            // collection or its creation service produces.
            var configurationDataRepository = _configurationRepositoryFactory(getModel);
            var valueRepository = _valueRepositoryFactory(getModel);
            var configurationItemsRepository =
                _configurationItemsRepositoryFactory(configurationDataRepository);
            var variableCreationService =
                _variableCreationServiceFactory((nativeData, isNew) =>
                    _objectFactory(ownerTaskid,
                        _taskVariableChunksSetFactory(nativeData,
                            isEncrypted => 
                                valueRepository.GetValue(nativeData.guidInstance, isEncrypted)),
                        isNew, configurationItemsRepository, valueRepository));

            // The collection gets the configuration data repository directly, while each variable
            // gets the items repository that wraps that same data repository.
            var variables = _taskVariablesFactory(configurationDataRepository,
                (nativeData, isNew) =>
                {
                    var chunksSet = _taskVariableChunksSetFactory(nativeData,
                            isEncrypted =>
                            {
                                var value = valueRepository.GetValue(nativeData.guidInstance, isEncrypted);
                                return value;
                            });
                    return _objectFactory(ownerTaskid, chunksSet, isNew,
                        configurationItemsRepository,
                        valueRepository);
                }, variableCreationService);
            return variables;
        }
    }
}
