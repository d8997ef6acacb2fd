/*
 * Turns a task's flow model into script text using a script generator. An empty model yields an
 * empty Task_Run sub. Otherwise three passes run over the actions: the first numbers them from 1
 * in list order and registers each as an action call, a decision or an event. The second links
 * each connection whose start action is not a condition. The third adds every branch of each
 * condition with its script and target. The generator then builds the script, starting from the
 * start action's id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks.TaskScript
{
	/// <summary>
	/// Returns no selected input parameters; the sequence is always empty.
	/// </summary>
	public class ActionConfig
  {
    public IEnumerable<object> GetSelectedInParams()
    {
      return Enumerable.Empty<object>();
    }
  }

internal class TaskScriptMapper : ITaskScriptMapper
  {
    private readonly Func<ITaskScriptGenerator> _scriptGeneratorFactory;
    private readonly Func<ITaskScriptModel> _scriptModelFactory;
    private readonly IEntryIdComparer _entryIdComparer;

    public TaskScriptMapper(Func<ITaskScriptGenerator> scriptGeneratorFactory,
      Func<ITaskScriptModel> scriptModelFactory, IEntryIdComparer entryIdComparer)
    {
      _scriptGeneratorFactory = scriptGeneratorFactory;
      _scriptModelFactory = scriptModelFactory;
      _entryIdComparer = entryIdComparer;
    }

    public string GetScript(bool throwFlowErrors = true)
    {
      var scriptGen = _scriptGeneratorFactory();
      var model = _scriptModelFactory();

      int ScriptActionId = 1;
      var actions_list = model.GetActions();
      var conn_list = model.GetConnections();

      if (actions_list.Count() == 0)
      {
        // Produces "Sub Task_Run()" and "End Sub", each followed by the platform newline.
        return "Sub Task_Run()" + Environment.NewLine + "End Sub" + Environment.NewLine;
      }

      foreach (var action_ptr in actions_list)
      {
        var action_cfg = action_ptr.GetConfig();
        // The id is stored on the action object so that the later passes and the start-action
        // lookup can refer to it; ids must be assigned before any flow is set.
        action_ptr.ScriptId = ScriptActionId;

        switch (action_cfg.tt)
        {
          case TASKOBJECTTYPE.TT_ACTION:
          {
            var actionparams = new List<ParameterMap>();
            // -- Extract all parametric values that the user has given from scratch
            scriptGen.AddActionCallEntry(action_ptr.ScriptId, action_cfg.Name, action_ptr.ToParameterMap(), action_ptr.HasOutput);
            break;
          }
          case TASKOBJECTTYPE.TT_TOOL:
          {
            // TT_TOOL configs are cast to decision data; a config of another runtime type throws
            // InvalidCastException.
            var decisionconfig = (DecisionConfigData)action_cfg;
            scriptGen.AddDecisionEntry(action_ptr.ScriptId, decisionconfig.ConditionsCount,
            action_cfg.Name);
            break;
          }
          default:
          {
            scriptGen.AddEventCallEntry(action_ptr.ScriptId, action_cfg.Name);
            break;
          }
        }


        ScriptActionId++;
      }
      foreach (var connection_ptr in conn_list)
      {
        // Outgoing links of conditions are skipped here because the third pass adds them branch by
        // branch.
        if (!connection_ptr.GetStartAction().IsCondition) // Closes at condition Else!
        {
          scriptGen.SetActionOrEventEntryFlow(connection_ptr.GetStartAction().ScriptId,
          connection_ptr.GetEndAction().ScriptId);
        }
      }

      
      foreach (var action_ptr in actions_list)
      {
        var action_cfg = action_ptr.GetConfig();
        if (action_ptr.IsCondition)
        {
          // Conditions are the only actions with more than one output, so we
          // need to enumerate them and do the scriptGen calls one by one
          var decisionconfig = (DecisionConfigData)action_cfg;
          foreach (var i in Enumerable.Range(0, decisionconfig.ConditionsCount))
          {
            // Each branch carries its index, its script, its target's id and whether it is the
            // else branch.
            var is_else = decisionconfig.Conditions[i].IsElse;
            var condition_script = decisionconfig.Conditions[i].ConditionScript;
            scriptGen.SetCondEntryFlow(action_ptr.ScriptId, i, condition_script,
              decisionconfig.Conditions[i].TargetAction.ScriptId, is_else);
          }
        }        
      }

      // throwFlowErrors is passed through; the generator decides what it does.
      scriptGen.GenerateScript(model.StartAction.ScriptId, throwFlowErrors);
      
      
      return scriptGen.GetScript();
    }
  }
}
