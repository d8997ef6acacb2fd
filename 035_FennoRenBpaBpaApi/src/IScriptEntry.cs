/*
 * An empty interface that gives its implementers no members.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Tasks.TaskScript;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IScriptEntry
    {
    }
}
