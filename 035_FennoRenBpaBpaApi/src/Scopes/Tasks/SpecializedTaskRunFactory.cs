/*
 * Builds task runs whose input and output variable lists come from a task's variables. The
 * constructor composes four injected factories into one delegate. A pending run is built from the
 * task id, a value collection over the input names, and a callback that turns a value getter into
 * a read-only collection over the output names. That pending run is then passed to the task-run
 * factory. NewTaskRun supplies the name lists as deferred queries.
 */
using System;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
    internal class SpecializedTaskRunFactory : ISpecializedTaskRunFactory
    {
        private readonly Func<Func<uint>, Func<System.Collections.Generic.IEnumerable<string>>, Func<System.Collections.Generic.IEnumerable<string>>, ITaskRun> _taskRunFactory;

        public SpecializedTaskRunFactory(TaskRunFactory taskRunFactory,
            RunPendingFactory runPendingFactory, VariableValueCollectionFactory variableValuesFactory, ReadOnlyVariableValueCollectionFactory readOnlyVariableValuesFactory)
        {
            _taskRunFactory = (getTaskId, getInputVariableNames, getOutputVariableNames) =>
            {
                var taskRun = taskRunFactory(runPendingFactory(getTaskId, variableValuesFactory(getInputVariableNames),
                    getValue =>
                    {
                        var outputVariables = readOnlyVariableValuesFactory(getOutputVariableNames, getValue);
                        return outputVariables;
                    }));

                return taskRun;
            };
        }

        public ITaskRun NewTaskRun(Func<uint> getTaskId, Func<ITaskVariables> getTaskVariables)
        {
            // InputOutput variables appear in both lists, while array and Script-typed variables
            // are left out of both. Because these are lambdas, getTaskVariables runs again each
            // time a list is enumerated.
            Func<System.Collections.Generic.IEnumerable<string>> getInputVariableNames = () 
                => getTaskVariables().Where(t => (t.ParameterType == VariableParameterType.Input || t.ParameterType == VariableParameterType.InputOutput) && t.IsArray == false && t.Type != VariableType.Script).Select(t => t.Name);
            Func<System.Collections.Generic.IEnumerable<string>> getOutputVariableNames = ()
                => getTaskVariables().Where(t => (t.ParameterType == VariableParameterType.Output || t.ParameterType == VariableParameterType.InputOutput) && t.IsArray == false && t.Type != VariableType.Script).Select(t => t.Name);

            return _taskRunFactory(getTaskId, getInputVariableNames, getOutputVariableNames);
        }
    }
}
