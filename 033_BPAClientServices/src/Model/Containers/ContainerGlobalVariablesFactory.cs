/*
 * Delegate that builds a ContainerGlobalVariables wrapper around an API IGlobalVariables object.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Containers
{
    public delegate ContainerGlobalVariables ContainerGlobalVariablesFactory(IGlobalVariables apiGlobalVariables);
}
