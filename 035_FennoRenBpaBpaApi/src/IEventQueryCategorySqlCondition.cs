
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryCategorySqlCondition
    {
    }
}
