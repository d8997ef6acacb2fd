/*
 * Delegate that builds a ContainerGlobalFunctions wrapper around an API IGlobalFunctions object.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Containers
{
    public delegate ContainerGlobalFunctions ContainerGlobalFunctionsFactory(IGlobalFunctions apiGlobalFunctions);
}
