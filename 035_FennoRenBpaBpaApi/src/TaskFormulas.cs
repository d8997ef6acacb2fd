/*
 * Formula collection that hands its data repository, wrapping delegate, creation service and name
 * validator unchanged to the generic subroutine collection, which lists stored formulas and
 * creates new ones.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskFormulas : TaskSubroutines<ITaskFormula, TASKFORMULA>, ITaskFormulas
    {
        public TaskFormulas(ITaskFormulasDataRepository dataRepository,
            Func<TASKFORMULA, ITaskFormula> objectFactory,
            ITaskSubroutineCreationService<ITaskFormula, TASKFORMULA> creatorService,
            SubroutineNameValidator subroutineName)
          : base(dataRepository, objectFactory, creatorService, subroutineName)
        {
        }
    }
}
