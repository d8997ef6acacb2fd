/*
 * Disposable interface that exposes a wrapped target object typed only as object.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInProcessX86ObjectProxy : IDisposable
    {
        object TargetObject { get; }
    }
}
