/*
 * A native structure data repository for TASKVARIABLE_DOMAIN entries that adds no members.
 */
using System.Runtime.InteropServices;
using System;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITaskVariableConfigurationDataRepository : INativeStructureDataRepository<TASKVARIABLE_DOMAIN>
    {
    }
}
