using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITCAPICategory
    {
        string Name { get; }
        string Description { get; }
    }
}
