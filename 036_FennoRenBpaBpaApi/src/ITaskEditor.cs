/*
 * Edits a task's steps: adds, duplicates and deletes them, tracks the start step, raises
 * OnStartStepChanged with StartStepChangedArgs, and updates the owning task.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskEditor
    {
        event StartStepChangedDelegate OnStartStepChanged;

        IStepEditors Steps { get; }

        bool IsAutoChoosingStart { get; set; }

        IStepEditor StartStep { get; }

        IStepEditor AddNewStep(string name, IStepType stepType);

        void DeleteStep(IStepEditor stepEditorToRemove);

        IStepEditor DuplicateStep(IStepEditor step);

        IDecisionStepEditor AddDecisionStep(string name);

        void UpdateOwnerTask();

        void UpdateOwnerTaskNoFlowError();
        void RecalculaterStartStep();
    }
}
