/*
 * A constrained list of internal step editors that adds no members.
 */
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IUniqueNamesList : IConstrainedList<IInternalStepEditor>
    {
    }
}
