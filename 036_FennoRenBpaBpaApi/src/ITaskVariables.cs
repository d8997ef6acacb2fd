/*
 * Enumerates a task's variables and creates a new one by name.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;

    public interface ITaskVariables : IEnumerable<ITaskVariable>
    {
        ITaskVariable New(string name);
    }
}
