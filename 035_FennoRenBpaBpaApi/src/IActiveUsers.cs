/*
 * Declares the enumerable of active users and restates GetEnumerator with its generic return type.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IActiveUsers : IEnumerable<IActiveUser>
    {
        new IEnumerator<IActiveUser> GetEnumerator();
    }
}
