/*
 * Delegate that builds the functions container for one API task and returns it by its interface.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Containers
{
    public delegate IContainerTaskFunctions ContainerTaskFunctionsFactory(ITask task);
}
