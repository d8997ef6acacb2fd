/*
 * Interface listing step parameter mappings for a tool configuration given the available steps,
 * and reporting whether it has output.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInputRuntimeParametersService
    {
        IEnumerable<IStepParameterMapping>  All(IToolConfigData configData, IEnumerable<IStepEditor> availableSteps);

        bool HasOutput(IToolConfigData configData);
    }
}
