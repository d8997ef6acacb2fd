/*
 * An object tracker keyed by strings instead of pointer values.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInterProcessObjectTracker : IObjectTracker<string>
    {
    }
}
