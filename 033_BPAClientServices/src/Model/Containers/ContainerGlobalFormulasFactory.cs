/*
 * Delegate that builds a ContainerGlobalFormulas wrapper around an API IGlobalFormulas object.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model.Containers
{
    public delegate ContainerGlobalFormulas ContainerGlobalFormulasFactory(IGlobalFormulas apiGlobalFormulas);
}
