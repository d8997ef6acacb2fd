/*
 * Describes one agent by name, machine, type and entry id.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Agents
{
    public interface IAgent
    {
        String Name { get; }

        String MachineName { get;  }

        String Type { get; }

        IEntryId EntryId { get; }
    }
}
