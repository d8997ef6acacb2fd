/*
 * Delegate that creates a named ToolStepDecision bound to a task, a step editor and a task editor.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public delegate ToolStepDecision ToolStepDecisionFactory(string name, Containers.ContainerTask task, IStepEditor step, ITaskEditor editor);
}
