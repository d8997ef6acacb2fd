/*
 * Represents a link between two steps in a flow, read from a flow-edge chunk set. The label,
 * description, condition, else flag and custom data come straight from the chunks. The source and
 * target steps are looked up lazily in the supplied step sequence by entry id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    internal class StepLink : IStepLink
    {
        private readonly IEntryId _entryId;
        private readonly IFlowEdgeChunksSet _chunks;
        private readonly IEnumerable<IStep> _steps;
        private readonly IEntryIdComparer _entryIdComparer;
        private readonly Lazy<IStep> _source;
        private readonly Lazy<IStep> _target;

        public StepLink(IEntryId entryId, IFlowEdgeChunksSet chunks, IEnumerable<IStep> steps, IEntryIdComparer entryIdComparer)
        {
            _entryId = entryId;
            _chunks = chunks;
            _steps = steps;
            _entryIdComparer = entryIdComparer;
            // Each end is resolved once, on first access, and then cached.
            _source = new Lazy<IStep>(() => GetStep(_chunks.From));
            _target = new Lazy<IStep>(() => GetStep(_chunks.To));
        }

        public IStep Source => _source.Value;
        public IStep Target => _target.Value;
        public string Name => _chunks.Label;
        public string Description => _chunks.Description;
        /// <summary>
        /// Reads the condition text from the chunk set's Name, while the link's Name comes from
        /// Label.
        /// </summary>
        public string ConditionScript => _chunks.Name;
        public bool IsElse => _chunks.IsElse;
        public XElement CustomData => _chunks.CustomData;

        private IStep GetStep(IEntryId entryId)
        {
            // First throws InvalidOperationException when no step in the sequence has a matching
            // id. When several match, the first one in sequence order wins.
            var step = _steps.Where(s => _entryIdComparer.Equals(s.EntryId, entryId)).First();

            return step;
        }
    }
}
