/*
 * Named collection of step editors, created through the StepEditorsFactory delegate as
 * TaskEditor.Steps does.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IStepEditors StepEditorsFactory(IEnumerable<IStepEditor> items);

    internal class StepEditors : NamedEnumerable<IStepEditor>, IStepEditors
    {
        public StepEditors(IEnumerable<IStepEditor> items) : base(items)
        {
        }
    }
}
