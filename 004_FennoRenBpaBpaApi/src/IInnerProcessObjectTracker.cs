/*
 * An object tracker keyed by IntPtr values; store views resolve their tokens through it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInnerProcessObjectTracker : IObjectTracker<IntPtr>
    {
    }
}
