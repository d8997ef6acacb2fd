/*
 * Delegate that builds the variables container for one API task and returns it by its interface.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Containers
{
    public delegate IContainerTaskVariables ContainerTaskVariablesFactory(ITask task);
}
