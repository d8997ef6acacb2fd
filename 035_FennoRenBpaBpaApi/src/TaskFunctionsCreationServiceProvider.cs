/*
 * Exposes a creation service for task functions through a get-only property and has no other
 * members.
 */
using FennoRen.Bpa.BpaApi.Scopes.Subroutines;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskFunctionsCreationServiceProvider : ITaskFunctionsCreationServiceProvider
    {
        public ITaskSubroutineCreationService<ITaskFunction, TASKFUNCTION_DOMAIN> Service { get; }
    }
}
