/*
 * Lists steps from the config store as IStep objects. Each enumeration runs a deferred query that
 * lists entries by type, keeps only those in one of three cloud scopes, and builds a step for each
 * through the step and store-edge factories. The step-type list is created lazily and shared
 * through Types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    internal class StepCollection : ISteps
    {
        private readonly IConfigStore _configStore;
        private readonly CreateStepDelegate _stepFactory;
        private readonly Lazy<IStepTypes> _stepTypesFactory;
        private readonly StoreEdgeFactory _storeEdgeFactory;

        /// <summary>
        /// Enumerating the collection passes this value as the type filter to ListItemsByType.
        /// </summary>
        private readonly Guid ETGUID_ANY = new Guid("{ffffffff-ffff-ffff-ffff-ffffffffffff}");

        public StepCollection(IConfigStore configStore, CreateStepDelegate stepFactory, Func<IStepTypes> stepTypesFactory, StoreEdgeFactory storeEdgeFactory)
        {
            _stepFactory = stepFactory;
            _configStore = configStore;
            _stepTypesFactory = new Lazy<IStepTypes>(stepTypesFactory);
            _storeEdgeFactory = storeEdgeFactory;
        }

        public IEnumerator<IStep> GetEnumerator()
        {
            return LimitStepType(ETGUID_ANY).GetEnumerator();
        }

        public IEnumerable<IStep> LimitStepType(IStepType type)
        {
            return LimitStepType(type.Type);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IStepTypes Types => _stepTypesFactory.Value;

        private IEnumerable<IStep> LimitStepType(Guid type)
        {
            // The query is deferred, so every enumeration lists the store again and builds new
            // step objects. Entries in any other scope are dropped, and each edge is built with a
            // null parent.
            IEnumerable<IStep> steps = from step in _configStore.ListItemsByType(type, null)
                                       let entryId = step.Id
                                       let chunks = step.Data
                                       where entryId.Scope == EntryScopeEnum.CloudExecutionEnabled || entryId.Scope == EntryScopeEnum.CloudFullContext || entryId.Scope == EntryScopeEnum.CloudConditionEnabled
                                       select _stepFactory(_storeEdgeFactory(entryId, null), chunks);
            return steps;
        }
    }
}
