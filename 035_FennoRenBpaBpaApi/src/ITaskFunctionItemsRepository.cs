/*
 * An items repository for TASKFUNCTION_DOMAIN native structures that adds no members.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITaskFunctionItemsRepository : ITaskSubroutinesItemsRepository<TASKFUNCTION_DOMAIN>
    {
    }
}
