/*
 * Declares a contract with one method that returns a sequence of strings.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    public interface IServerInterfaces
    {
        IEnumerable<string> GetServerInterfaces();
    }
}
