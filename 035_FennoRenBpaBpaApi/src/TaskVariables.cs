/*
 * Lists a task's variables and creates new ones. Enumeration reads the configuration repository
 * again on each call and wraps each item through the object factory, marked as not new. New
 * delegates to the creation service and does not touch the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariables : ITaskVariables
    {
        private readonly ITaskVariableConfigurationDataRepository _dataRepository;
        private readonly Func<NativeStructures.Variables.TASKVARIABLE_DOMAIN, bool, ITaskVariable> _objectFactory;
        private readonly ITaskVariableCreationService _creationService;

        public TaskVariables(ITaskVariableConfigurationDataRepository dataRepository,
            Func<NativeStructures.Variables.TASKVARIABLE_DOMAIN, bool, ITaskVariable> objectFactory,
            ITaskVariableCreationService taskVariableCreationSerivce)
        {
            this._dataRepository = dataRepository;
            this._objectFactory = objectFactory;
            _creationService = taskVariableCreationSerivce;
        }

        public IEnumerator<ITaskVariable> GetEnumerator()
        {
            // Select is deferred, so each variable object is built only as the caller advances the
            // enumerator.
            IEnumerable<ITaskVariable> systemRegistryVariables = _dataRepository
                .ListItems().Select(t => _objectFactory(t, false));
            return systemRegistryVariables.GetEnumerator();
        }

        public ITaskVariable New(string name)
        {
            ITaskVariable item = _creationService.CreateNewInMemory(name);
            return item;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
