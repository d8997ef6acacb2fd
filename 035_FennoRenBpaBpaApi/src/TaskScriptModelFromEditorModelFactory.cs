/*
 * Converts an editor control flow into a TaskScriptModel. Action, event and decision steps that
 * have a design location become ScriptActions, keyed by step name. Every edge of the flow graph
 * becomes a ScriptConnection between the actions for its two ends. Decision steps carry their
 * outgoing edges as link targets that look up their action by name only when read, so they can
 * point at actions created later. A flow with no visible steps yields a model over an empty
 * design.
 */
using FennoRen.Bpa.BpaApi.Scopes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
   internal class TaskScriptModelFromEditorModelFactory : ITaskScriptModelFromEditorModelFactory
   {
      private readonly Func<ScriptAction, ScriptAction, ScriptConnection> _scriptConnectionFactory = (from, to) => new ScriptConnection(from, to);

      public bool TryCreateTaskScriptModel(ITaskControlFlow controlFlow, out TaskScriptModel model)
      {
         var features = new List<ScriptConnection>();
         var nameToScriptAction = new Dictionary<string, ScriptAction>();

         if (controlFlow.AvailableVisibleActionSteps.Count() == 0)
         {
            model = new TaskScriptModel(new TaskDesignEmpty());
            return true;
         }

         // Checked only after the empty case, so an empty flow without a start step still
         // succeeds.
         if (controlFlow.StartStep == null)
         {
            model = null;
            return false;
         }

         // Creates a ScriptAction once per step name and returns the cached one afterwards. A
         // second step with the same name reuses the first one's action.
         Func<IStepEditor, ScriptAction> getOrCreateScriptAction = (stepEditor) =>
         {
            if (!nameToScriptAction.ContainsKey(stepEditor.Name))
            {
               var parameterMapping = stepEditor.GetInputRuntimeParameters();
               var hasOutput = stepEditor.HasOutput();
               ObjectConfigData configData = null;
               if (stepEditor.EntryId.Scope == EntryScopeEnum.AUTO_STEP_DECISION)
               {
                  var links = controlFlow.FlowGraph.FromEdges(stepEditor);
                  // Each target is looked up in the dictionary when TargetAction is read, after
                  // all actions exist. A target that never got an action throws
                  // KeyNotFoundException at that point.
                  configData = new DecisionConfigData(
                     stepEditor.Name,
                     links.Select(e =>
                        new ActionLinkTarget(
                           () => nameToScriptAction[e.TargetStep.Name],
                           e.IsElse,
                           e.ConditionScript)));
               }
               else if (stepEditor.EntryId.Scope == EntryScopeEnum.AUTO_STEP_EVENT)
               {
                  configData = new ObjectConfigData(stepEditor.Name, TASKOBJECTTYPE.TT_EVENT);
               }
               else
               {
                  configData = new ObjectConfigData(stepEditor.Name, TASKOBJECTTYPE.TT_ACTION);
               }
               var scriptAction = new ScriptAction(
                  stepEditor.EntryId,
                  configData,
                  parameterMapping,
                  hasOutput);
               nameToScriptAction[stepEditor.Name] = scriptAction;
            }
            return nameToScriptAction[stepEditor.Name];
         };

         foreach (var actionStep in controlFlow.AvailableVisibleActionSteps)
         {
            if (actionStep.DesignLocation == null)
            {
               //This entry is loaded without design location, do not add to the model
               continue;
            }

            if (actionStep.EntryId.Scope == EntryScopeEnum.AUTO_STEP_ACTION ||
               actionStep.EntryId.Scope == EntryScopeEnum.AUTO_STEP_EVENT ||
               actionStep.EntryId.Scope == EntryScopeEnum.AUTO_STEP_DECISION)
            {
               getOrCreateScriptAction(actionStep);
            }
         }

         // Edge ends also go through getOrCreateScriptAction. A step skipped above for lacking a
         // design location or a listed scope still gets an action if an edge touches it.
         foreach (var flow in controlFlow.FlowGraph.ToEdges())
         {
            var connection = _scriptConnectionFactory(getOrCreateScriptAction(flow.Key), getOrCreateScriptAction(flow.Value.TargetStep));
            features.Add(connection);
         }

         var actions = nameToScriptAction.Select(n => n.Value).ToList();

         // If the start step has no action, the model's start action is null.
         nameToScriptAction.TryGetValue(controlFlow.StartStep.Name, out ScriptAction startScriptAction);

         model = new TaskScriptModel(actions, features, startScriptAction);
         return model != null;
      }

      /// <summary>
      /// Design with no steps, links or start steps, used for flows with no visible steps; Load
      /// does nothing.
      /// </summary>
      private class TaskDesignEmpty : ITaskDesign
      {
         public IEnumerable<IStep> Steps => Enumerable.Empty<IStep>();

         public IEnumerable<IStepLink> StepLinks => Enumerable.Empty<IStepLink>();

         public IEnumerable<IStep> StartSteps => Enumerable.Empty<IStep>();

         public void Load()
         {
         }
      }
   }
}
