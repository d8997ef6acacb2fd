/*
 * Adds to IToolStepConnectionRepository the step connection pair: All reads a step's connection
 * headers and ReplaceAll overwrites them with a whole new sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;
using FennoRen.Bpa.BpaApi.Scopes.ToolMeta;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IStepConnectionRepositoryScopeGuard : IToolStepConnectionRepository
    {
        IEnumerable<IToolConnectionHeader> All(IEntryChunksSet stepData);
        void ReplaceAll(IEntryChunksSet stepData,
            IEnumerable<IToolConnectionHeader> connectionHeaders);
    }
}
