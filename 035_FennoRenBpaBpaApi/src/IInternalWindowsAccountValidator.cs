/*
 * Checks whether a domain and account name form a valid account, and returns its SID structure
 * through the out parameter.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Security;
using System;
using Castle.Core.Internal;
using FennoRen.Bpa.BpaApi.Internal;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInternalWindowsAccountValidator
    {
        bool IsValid(string domain, string name, out SIDMAX_DOMAIN sid);
    }
}
