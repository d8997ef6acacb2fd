/*
 * Exposes a task's steps, the links between them and its start steps, plus Load.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;

    public interface ITaskDesign
    {
        IEnumerable<IStep> Steps { get; }

        IEnumerable<IStepLink> StepLinks { get; }

        IEnumerable<IStep> StartSteps { get; }

        void Load();
    }
}
