/*
 * Binds VariablesAccessorBase to the context string that VariableContext builds from the owning
 * task's entry id.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariablesAccessor : VariablesAccessorBase, ITaskVariablesAccessor
    {
        public TaskVariablesAccessor(ISystemVariableAccessor isvAccessor, 
            IEntryId ownerTaskId, 
            VariableContext variableContext) 
            :base(variableContext.FromEntryId(ownerTaskId), isvAccessor)
        {}
    }
}
