
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryTypeEnumSqlCondition
    {
    }
}
