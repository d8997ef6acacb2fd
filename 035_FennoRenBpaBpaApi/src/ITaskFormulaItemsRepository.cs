/*
 * An items repository for TASKFORMULA native structures that adds no members.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITaskFormulaItemsRepository : ITaskSubroutinesItemsRepository<TASKFORMULA>
    {
    }
}
