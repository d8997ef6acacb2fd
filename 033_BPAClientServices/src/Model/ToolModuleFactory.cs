/*
 * Delegate that creates a ToolModule from a name and four GUIDs: global, config, user and runtime.
 */
using FennoRen.Bpa.BpaApi;
using System;

namespace BPAClientServices.Model
{
    public delegate ToolModule ToolModuleFactory(string name, Guid global, Guid config, Guid user, Guid runtime);
}
