/*
 * Read-only agent view over one stored entry. Name, machine name and type come from the NAME, COMP
 * and TYPE text chunks, read again on every access, with trailing NUL characters trimmed.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Agents
{
    internal class Agent : IAgent
    {
        private IEntryChunksSetWithId _entry;

        public Agent(IEntryChunksSetWithId entry)
        {
            this._entry = entry;
        }

        public string Name => _entry.Data.GetTextChunk("NAME").TrimEnd('\0');

        public string MachineName => _entry.Data.GetTextChunk("COMP").TrimEnd('\0');

        /// <summary>
        /// Gets the agent type.
        /// </summary>
        /// <value>Agent type.</value>
        public string Type => _entry.Data.GetTextChunk("TYPE").TrimEnd('\0');

        public IEntryId EntryId => _entry.Id;
    }
}
