using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Scope codes of a variable as <see cref="SystemVariableItem.Scope"/> gives them; a local
    /// (task instance) variable lives for one run only and is not persisted.
    /// </summary>
    public static class SystemVariableScope
    {
        public const int Global = 0;
        public const int Task = 1;
        public const int Local = 2;
    }

    /// <summary>
    /// A variable of a task: it can be a task or a task instance variable and a parameter, and its
    /// name is unique within the task.
    /// </summary>
    public class SystemVariableTaskItem : SystemVariableItem
    {
        private readonly ITask _task;

        public SystemVariableTaskItem(IBpaSession session, bool bNewItem, string name, object apiItem, ITask task)
            : base(session, bNewItem, name, apiItem)
        {
            _task = task;
            Scopes = new Lazy<IDictionary<int, string>>(() =>
                new Dictionary<int, string>
                {
                    { (int)VARIABLESCOPE.SCOPE_TASK, "Task" },
                    { (int)VARIABLESCOPE.SCOPE_TASKINSTANCE, "Task instance" }
                });
        }

        public override bool IsTaskVariable => true;

        public override bool IsParameter
        {
            get => ApiItem is ITaskVariable v && v.ParameterType != VariableParameterType.NotParameter;
            set
            {
                if (ApiItem is ITaskVariable v)
                    v.ParameterType = value ? VariableParameterType.InOut : VariableParameterType.NotParameter;
                OnPropertyChanged(nameof(IsParameter));
                OnPropertyChanged(nameof(ParamType));
            }
        }

        protected override bool IsNameUnique(string name)
        {
            if (_originalName == name)
                return true;
            return !_task.Variables.Any(v => v != ApiItem && string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        protected override void LoadData()
        {
            var variable = (IVariable)ApiItem;
            VarType = (int)variable.Type;
            SubroutineName = variable.Name;
            OriginalState = CalculateState();
        }
    }
}
