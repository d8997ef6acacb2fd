/*
 * Hands out increasing numeric ids per pair of scope and type GUID. The counters are "sequence"
 * elements with scope, type and seqId attributes under the sequences root returned by the header
 * source. A missing counter is created on first use. Each call increments the stored value and
 * writes it back in place, so the returned id is always the new stored value.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class EntrySequenceStore : IEntrySequenceStore
    {
        private readonly ITksxHeaders _tksxHeaders;

        public EntrySequenceStore(ITksxHeaders tksxHeaders)
        {
            _tksxHeaders = tksxHeaders;
        }

        /// <summary>
        /// Example: with no matching element a counter is added at 10, so the first call returns 11
        /// and the next returns 12. Matching compares the enum's name and the GUID's default string
        /// form.
        /// </summary>
        public uint NextSequenceId(EntryScopeEnum scope, Guid type)
        {
            var sequenceRoot = _tksxHeaders.GetSequencesRoot();
            var scopeAsString = scope.ToString();
            var typeAsString = type.ToString();

            var selectedSequence = sequenceRoot.Elements("sequence")
                .Where(e => e.Attribute("scope").Value == scopeAsString && e.Attribute("type").Value == typeAsString)
                .FirstOrDefault();

            if (selectedSequence == null)
            {
                selectedSequence = NewSequenceElement(scope, type);
                sequenceRoot.Add(selectedSequence);
            }

            var seqId = uint.Parse(selectedSequence.Attribute("seqId").Value);

            seqId++;

            selectedSequence.Attribute("seqId").Value = seqId.ToString();

            return seqId;
        }

        private XElement NewSequenceElement(EntryScopeEnum scope, Guid type)
        {
            var newElement = new XElement("sequence",
                new XAttribute("scope", scope.ToString()),
                new XAttribute("type", type.ToString()),
                new XAttribute("seqId", 10));

            return newElement;

        }
    }
}
