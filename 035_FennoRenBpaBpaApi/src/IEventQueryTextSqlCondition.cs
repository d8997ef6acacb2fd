
namespace FennoRen.Bpa.BpaApi
{
    internal interface IEventQueryTextSqlCondition
    {
        EventQueryTextOperator Operator { get; set; }
    }
}
