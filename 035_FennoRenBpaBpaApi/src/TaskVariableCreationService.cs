/*
 * Makes a new, unsaved task variable by building config data with only the name set and passing it
 * to the injected factory with isNew set to true.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures.ServerObjects;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using FennoRen.Bpa.BpaApi.Resources;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariableCreationService : ITaskVariableCreationService
    {
        private readonly Func<TASKVARIABLE_DOMAIN, bool, ITaskVariable> _taskVariableFactory;

        public TaskVariableCreationService(Func<TASKVARIABLE_DOMAIN, bool, ITaskVariable> taskVariableFactory)
        {
            _taskVariableFactory = taskVariableFactory;
        }

        public ITaskVariable CreateNewInMemory(string name)
        {
            var data = new TASKVARIABLE_DOMAIN() {Name = name};
            return _taskVariableFactory(data, true);
        }
    }
}
