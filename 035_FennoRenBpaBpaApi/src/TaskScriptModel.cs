/*
 * Holds the in-memory graph a task script is generated from: ScriptAction nodes with config data
 * and parameter mappings, ScriptConnection edges between them, and a start action, kept together
 * by TaskScriptModel. The entry types describe script records that refer to each other by numeric
 * id. TaskScriptModel is built either from an ITaskDesign, matching steps and links by name, or
 * directly from prepared actions and connections. TaskScriptFactory turns a control flow into a
 * model, then into script text through TaskScriptMapper.
 */
using FennoRen.Bpa.BpaApi.Scopes.Tasks.TaskScript;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
   /// <summary>
   /// Action record that names the next entry by id and carries its parameter maps and output flag.
   /// </summary>
   internal class ActionEntry : IScriptEntry,IToEntry
   {
      public int dwToId { get; set; }
      public ParameterMap[] prgParamMap;
      public bool bHasOutput;
   }

   /// <summary>
   /// One branch of a condition: its expression, whether it is the else branch, and the id of the
   /// entry it leads to.
   /// </summary>
   internal class BranchExpression
   {
      public string bstrExpression;
      public bool bIsElse;
      public int dwToId;
   }

   internal class ConditionEntry : IScriptEntry
   {
      public BranchExpression[] prgExpr;
   }

   internal class EventEntry : IScriptEntry, IToEntry
   {
      public int dwToId { get; set; }
   }

   internal class ScriptEntry
   {
      public string szName;
      public int Type;
      public int dwId;
      public int dwInArrows;
      public int dwOutArrows;
      public bool bIncluded;
      public IScriptEntry Entry;

      /// <summary>
      /// Calls the job only when Entry is a T. For another type or a null Entry, nothing happens.
      /// </summary>
      public void DoEntryTypeJob<T>(Action<T> onEntryJob) where T:class, IScriptEntry
      {
         if(Entry is T t)
         {
            onEntryJob(t);
         }
      }
   }



   /// <summary>
   /// The target action is fetched through the delegate on every read of TargetAction. This lets a
   /// link be created before its target action exists.
   /// </summary>
   internal class ActionLinkTarget
   {
      private readonly Func<ScriptAction> _targetActionProvider;

      public ActionLinkTarget(Func<ScriptAction> targetActionProvider, bool isElse, string conditionScript)
      {
         _targetActionProvider = targetActionProvider;
         IsElse = isElse;
         ConditionScript = conditionScript;
      }

      public ScriptAction TargetAction => _targetActionProvider();

      public bool IsElse { get; }

      public string ConditionScript { get; }
   }

   internal class DecisionConfigData : ObjectConfigData
   {
      /// <summary>
      /// Decision config is typed TT_TOOL rather than TT_ACTION, and it reports IsCondition as
      /// true.
      /// </summary>
      public DecisionConfigData(string name, IEnumerable<ActionLinkTarget> conditions) : base(name, TASKOBJECTTYPE.TT_TOOL)
      {
         var conditionsList = conditions.ToList();
         Conditions = conditions.ToList();
         this.ConditionsCount = conditionsList.Count;
      }

      public override bool IsCondition => true;

      public int ConditionsCount { get; }
      public List<ActionLinkTarget> Conditions { get; }
   }

   internal class ObjectConfigData
   {
      public ObjectConfigData(string name, TASKOBJECTTYPE objectType)
      {
         this.Name = name;
         tt = objectType;
      }

      public TASKOBJECTTYPE tt { get; }
      public string Name { get; }

      /// <summary>
      /// In this file, only DecisionConfigData overrides this to true.
      /// </summary>
      public virtual bool IsCondition { get => false; }
   }

   internal class ScriptAction
   {
      private readonly ObjectConfigData _configData;
      public ScriptAction(IEntryId entryId, ObjectConfigData configData, IEnumerable<IStepParameterMapping> mappings, bool hasOutput)
      {
         this.Mappings = mappings;
         _configData = configData;
         this.EntryId = entryId;
         HasOutput = hasOutput;
      }

      public ObjectConfigData GetConfig()
      {
         return _configData;
      }

      public ParameterMap[] ToParameterMap()
      {
         // Builds one ParameterMap per mapping, copying the source and target action and property
         // names. An empty mapping list gives an empty array.
         var result = Mappings.Select(m =>
         {
            var mapItem = new ParameterMap();
            mapItem.FromParamInfo.szActionName = m.Source.ActionName;
            mapItem.FromParamInfo.szParamName = m.Source.PropertyName;
            mapItem.DestParamInfo.szActionName = m.Target.ActionName;
            mapItem.DestParamInfo.szParamName = m.Target.PropertyName;
            return mapItem;
         }).ToArray();
         return result;
      }

      public bool HasOutput { get; }
      public IEnumerable<IStepParameterMapping> Mappings { get; }
      public bool IsCondition => _configData.IsCondition;
      /// <summary>
      /// The constructor leaves ScriptId at 0 until a caller assigns it.
      /// </summary>
      public int ScriptId { get; set; }
      public IEntryId EntryId { get; set; }
   }

   internal class ScriptConnection
   {
      private readonly ScriptAction _start;
      private readonly ScriptAction _end;

      public ScriptConnection(ScriptAction start, ScriptAction end)
      {
         _start = start;
         _end = end;
      }

      public ScriptAction GetStartAction()
      {
         return _start;
      }

      public ScriptAction GetEndAction()
      {
         return _end;
      }
   }

   internal class TaskScriptModel : ITaskScriptModel
   {
      private ITaskDesign _taskDesign;
      private readonly List<ScriptConnection> _connections = new List<ScriptConnection>();
      private readonly List<ScriptAction> _actions;
      private readonly Lazy<ScriptAction> _startAction;

      public TaskScriptModel(ITaskDesign taskDesign)
      {
         this._taskDesign = taskDesign;
         // Each design step becomes a ScriptAction with no mappings and no output. Decision steps
         // get a DecisionConfigData with no conditions.
         var actions = taskDesign.Steps.Select(s => new
         {
            DesignObject = s,
            ScriptObject = new ScriptAction(
                  s.EntryId,
                  s.EntryId.Scope == EntryScopeEnum.AUTO_STEP_DECISION ?
                    new DecisionConfigData(s.Name, Enumerable.Empty<ActionLinkTarget>())
                    :
                    new ObjectConfigData(s.Name, TASKOBJECTTYPE.TT_ACTION),
                  Enumerable.Empty<IStepParameterMapping>(),
                  false)
         }
         ).ToList();
         this._actions = actions.Select(a => a.ScriptObject).ToList();
         // Resolved on first read of StartAction. Single throws unless exactly one step has
         // IsStart true, so an empty design makes StartAction throw.
         _startAction = new Lazy<ScriptAction>(() =>
            actions.Where(a => a.DesignObject.IsStart == true).Single().ScriptObject);


         // Links are matched to steps by name. Each link endpoint must match exactly one step
         // name, or Single throws during construction.
         this._connections = taskDesign.StepLinks.Select(s => new ScriptConnection(
            actions.Where(a => a.DesignObject.Name == s.Source.Name).Single().ScriptObject,
            actions.Where(a => a.DesignObject.Name == s.Target.Name).Single().ScriptObject)).ToList();
      }

      public TaskScriptModel(IEnumerable<ScriptAction> actions, IEnumerable<ScriptConnection> connections, ScriptAction startAction)
      {
         // The incoming sequences are copied into new lists. startAction is stored as given,
         // including null.
         _actions = new List<ScriptAction>(actions);
         this._connections = new List<ScriptConnection>(connections);
         _startAction = new Lazy<ScriptAction>(() => startAction);
      }

      public ScriptAction StartAction => _startAction.Value;

      public IEnumerable<ScriptAction> GetActions()
      {
         return _actions;
      }

      public IEnumerable<ScriptConnection> GetConnections()
      {
         return _connections;
      }
   }


   internal class TaskScriptFactory : ITaskScriptFactory
   {
      private readonly ITaskScriptModelFromEditorModelFactory _taskScriptModelFromEditorModelFactory;
      private readonly Func<ITaskScriptGenerator> _taskScriptGeneratorFactory;
      private readonly IEntryIdComparer _entryIdComparer;

      public TaskScriptFactory(     
         ITaskScriptModelFromEditorModelFactory taskScriptModelFromEditorModelFactory,
         Func<ITaskScriptGenerator> taskScriptGeneratorFactory,
         IEntryIdComparer entryIdComparer)
      {
         _taskScriptModelFromEditorModelFactory = taskScriptModelFromEditorModelFactory;
         _taskScriptGeneratorFactory = taskScriptGeneratorFactory;
         _entryIdComparer = entryIdComparer;
      }

      public bool TryGenerateTaskScript(ITaskControlFlow controlFlow, out string script, bool throwFlowErrors)
      {
         script = null;
         // script stays null and false is returned when no model can be built. Otherwise the
         // mapper's output is returned with true, and throwFlowErrors is passed on to GetScript.
         if (_taskScriptModelFromEditorModelFactory.TryCreateTaskScriptModel(
                  controlFlow,
                  out var scriptModel))
         {
            // The mapper receives the model through a delegate that returns the model already
            // built here.
            var taskScriptMapper = new TaskScriptMapper(
               _taskScriptGeneratorFactory,
               () => scriptModel,
               _entryIdComparer);

            script = taskScriptMapper.GetScript(throwFlowErrors);
            return true;
         }
         return false;
      }
   }
}
