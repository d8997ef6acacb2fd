
namespace FennoRen.Bpa.BpaApi
{
    internal interface ITaskVariablesAccessor
    {
    }
}
