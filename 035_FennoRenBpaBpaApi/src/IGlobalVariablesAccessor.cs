
namespace FennoRen.Bpa.BpaApi
{
    internal interface IGlobalVariablesAccessor
    {
    }
}
