/*
 * Delegate that builds the formulas container for one API task and returns it by its interface.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Containers
{
    public delegate IContainerTaskFormulas ContainerTaskFormulasFactory(ITask task);
}
