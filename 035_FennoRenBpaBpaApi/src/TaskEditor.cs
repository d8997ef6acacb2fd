/*
 * Edits a task as a whole: it adds, duplicates and deletes steps in the control flow and saves the
 * flow through the repository. It also decides whether the start step is recalculated
 * automatically. Step editors receive this instance as ParentTaskEditor when they are created or
 * listed, and they need it before their name, location or links change. After each structural
 * change the start step is recalculated when auto choosing is on. Start changes raised by the
 * control flow go to subscribers of this editor and to the old and new start steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskEditor : ITaskEditor
    {
        private readonly ITaskControlFlow _controlFlow;
        private readonly ITaskFlowRepository _taskScriptModelRepository;
        private readonly ITaskScriptModelFromEditorModelFactory _taskScriptModelFromEditorModelFactory;
        private readonly Func<IEntryChunksSet> _chunksSetFactory;
        private readonly IEntryId _taskId;
        private readonly StepEditorsFactory _stepEditorsFactory;
        private bool _ssAutoChoosingStart;

        public TaskEditor(            
            IEntryId taskId,
            ITaskControlFlow controlFlow,
            ITaskFlowRepository taskScriptModelRepository,
            ITaskScriptModelFromEditorModelFactory taskScriptModelFromEditorModelFactory,
            Func<IEntryChunksSet> chunksSetFactory,
            StepEditorsFactory stepEditorsFactory,
            bool isAutoChoosingStart
        )
        {
            _taskId = taskId;
            _controlFlow = controlFlow;
            _taskScriptModelRepository = taskScriptModelRepository;
            _taskScriptModelFromEditorModelFactory = taskScriptModelFromEditorModelFactory;
            _chunksSetFactory = chunksSetFactory;
            _stepEditorsFactory = stepEditorsFactory;

            // Assigned after _controlFlow, because setting it to true recalculates the start step
            // at once.
            IsAutoChoosingStart = isAutoChoosingStart;

            // Each start change is passed to the old and the new start step editors so their own
            // OnStartStepChanged events fire too; null arguments or steps of other types are
            // skipped.
            _controlFlow.OnStartStepChanged += startStepChangedArgs =>
            {
                (startStepChangedArgs?.OldStartStep as IInternalStepEditor)?.NotifyStartChanged(startStepChangedArgs);
                (startStepChangedArgs?.NewStartStep as IInternalStepEditor)?.NotifyStartChanged(startStepChangedArgs);
            };
        }

        public event StartStepChangedDelegate OnStartStepChanged
        {
            add
            {
                // Subscriptions go straight to the control flow's event, so this editor keeps no
                // handler list of its own.
                _controlFlow.OnStartStepChanged += value;
            }
            remove
            {
                _controlFlow.OnStartStepChanged -= value;
            }
        }

        /// <summary>
        /// Select is deferred, so ParentTaskEditor is assigned to each step as the sequence is
        /// enumerated, on every access.
        /// </summary>
        public IStepEditors Steps => _stepEditorsFactory(_controlFlow.AvailableSteps.Select(s =>
        {
            s.ParentTaskEditor = this;
            return s;
        }));        

        public bool IsAutoChoosingStart
        {
            get
            {
                return _ssAutoChoosingStart;
            }
            set
            {
                _ssAutoChoosingStart = value;
                ((TaskEditor)this).CalcStartStepIfRequired();
            }
        }

        public IStepEditor StartStep => _controlFlow.StartStep;

        public IStepEditor DuplicateStep(IStepEditor step)
        {
            // Example: duplicating 'Read' while 'Read 1' and 'Read 3' exist gives 'Read 4'. The
            // copy is created empty and then receives the source's exported data, and ImportData's
            // default keeps the generated name.
            List<string> allStepNames = _controlFlow.AvailableSteps.Select(s=>s.Name).ToList();
            string duplicateStepName = new StepNameGenerator().GenerateName(step.Name, allStepNames);
            IStepEditor duplicateStep = AddNewStep(duplicateStepName, step.ToolType);

            byte[] stepData = step.ExportData();
            duplicateStep.ImportData(stepData);
            return duplicateStep;
        }

        public IStepEditor AddNewStep(string name, IStepType stepType)
        {
            IInternalStepEditor stepEditor = _controlFlow.AvailableSteps.Add(_taskId, name, stepType, _controlFlow, _chunksSetFactory(), null);
            // Set before DesignLocation, whose setter calls back into this editor.
            stepEditor.ParentTaskEditor = this;

            // Placing the step at (5, 5) writes its location chunk, so the step takes part in the
            // flow.
            stepEditor.DesignLocation = new System.Drawing.Point(5, 5);


            CalcStartStepIfRequired();

            return stepEditor;
        }

     
        public void DeleteStep(IStepEditor stepEditor)
        {
            List<IStepLinkTarget> stepLinks = stepEditor.LinksOut.ToList();
            // Links in both directions are removed before the step leaves the list; then the start
            // step is recalculated if required.
            _controlFlow.FlowGraph.UnlinkAllFrom(stepEditor);
            _controlFlow.FlowGraph.UnlinkAllTo(stepEditor);
            _controlFlow.AvailableSteps.Remove(stepEditor);
            CalcStartStepIfRequired();
        }

        public IDecisionStepEditor AddDecisionStep(string name)
        {
            IDecisionStepEditorTaskContextAware stepEditor = _controlFlow.AvailableSteps.AddDecision(_taskId, name, _controlFlow, _chunksSetFactory(), null);
            ((IInternalStepEditor)stepEditor).ParentTaskEditor = this;
            stepEditor.DesignLocation = new System.Drawing.Point(5, 5);

            CalcStartStepIfRequired();

            return stepEditor;
        }

        public void RecalculaterStartStep() => _controlFlow.RecalculateStartStep();

        /// <summary>
        /// The two save methods differ only in the boolean passed as the last argument to Save.
        /// </summary>
        public void UpdateOwnerTask() => _taskScriptModelRepository.Save(IsAutoChoosingStart, _controlFlow, true);

        public void UpdateOwnerTaskNoFlowError() => _taskScriptModelRepository.Save(IsAutoChoosingStart, _controlFlow, false);

        /// <summary>
        /// Only sets the start step to null; with auto choosing on, the next structural change
        /// recalculates it.
        /// </summary>
        public void ClearManuallySelectedStartStep() => _controlFlow.StartStep = null;

        private void CalcStartStepIfRequired()
        {
            if (IsAutoChoosingStart)
            {
                _controlFlow.RecalculateStartStep();
            }
        }        
    }
}
