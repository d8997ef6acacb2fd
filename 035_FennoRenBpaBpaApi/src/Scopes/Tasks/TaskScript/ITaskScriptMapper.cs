/*
 * Produces a task's script text; its flow-error flag is true by default.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks.TaskScript
{
  internal interface ITaskScriptMapper
  {
    string GetScript(bool throwFlowErrors = true);
  }
}
