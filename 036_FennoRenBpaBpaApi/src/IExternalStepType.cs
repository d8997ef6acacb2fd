/*
 * An external step type with a display name and type id that creates tool configs.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface IExternalStepType
    {
        string DisplayName { get; }
        Guid Type { get; }
        IBasicToolConfig NewToolConfig(IToolConfigData data);
    }
}
