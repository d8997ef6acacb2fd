using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi.InternalInterfaces
{
    internal interface INativeStore
    {
    }
}
