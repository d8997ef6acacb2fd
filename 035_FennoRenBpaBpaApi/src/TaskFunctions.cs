/*
 * Function collection that hands its data repository, wrapping delegate, creation service and name
 * validator unchanged to the generic subroutine collection, which lists stored functions and
 * creates new ones.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskFunctions : TaskSubroutines<ITaskFunction, TASKFUNCTION_DOMAIN>, ITaskFunctions
    {
        public TaskFunctions(ITaskFunctionsDataRepository dataRepository,
            Func<TASKFUNCTION_DOMAIN, ITaskFunction> objectFactory,
            ITaskSubroutineCreationService<ITaskFunction, TASKFUNCTION_DOMAIN> creatorService,
            SubroutineNameValidator subroutineName)
          : base(dataRepository, objectFactory, creatorService, subroutineName)
        {
        }
    }
}
