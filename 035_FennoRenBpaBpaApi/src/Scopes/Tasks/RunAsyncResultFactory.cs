/*
 * Builds the result of an asynchronous run for a given instance id.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using System.ComponentModel.Composition;

  internal delegate IRunAsyncResult RunAsyncResultFactory(int instanceId);
}
