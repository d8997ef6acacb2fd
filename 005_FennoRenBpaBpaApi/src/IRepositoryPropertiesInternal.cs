/*
 * Repository properties that can be enumerated one by one and also expose their native column
 * bytes.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IRepositoryPropertiesInternal : IRepositoryProperties, IEnumerable<IRepositoryProperty>
    {
        byte[] NativeColumnBytes { get; }
    }
}
