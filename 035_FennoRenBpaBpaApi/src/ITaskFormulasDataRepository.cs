/*
 * A data repository for the TASKFORMULA structures of a task that adds no members.
 */
using System.Runtime.InteropServices;
using System;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITaskFormulasDataRepository : ITaskSubroutineDataRepository<TASKFORMULA>
    {
    }
}
