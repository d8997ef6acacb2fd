/*
 * Builds flow edges by taking a fresh chunk set from the supplied delegate, writing every edge
 * field onto it and wrapping it with the FlowEdgeFactory delegate.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class SpecializedFlowEdgeFactory : ISpecializedFlowEdgeFactory
    {
        public SpecializedFlowEdgeFactory(FlowEdgeFactory flowEdgeFactory, Func<IFlowEdgeChunksSet> flowEdgeChunksSet)
        {
            this._flowEdgeFactory = flowEdgeFactory;
            this._flowEdgeChunksSet = flowEdgeChunksSet;
        }

        public IFlowEdge CreateFlowEdge(IEntryId from,
            IEntryId to,
            bool isElse = false,
            string conditionScript = null,
            string label = null,
            string description = null,
            XElement xCustomData = null)
        {
            // Each call gets its own chunk set. The condition script is stored as the edge's Name,
            // and every optional field is written even when left at its default.
            var chunkset = _flowEdgeChunksSet();
            chunkset.From = from;
            chunkset.To = to;
            chunkset.IsElse = isElse;
            chunkset.Name = conditionScript;
            chunkset.Label = label;
            chunkset.Description = description;
            chunkset.CustomData = xCustomData;

            return _flowEdgeFactory(chunkset);
        }

        private readonly FlowEdgeFactory _flowEdgeFactory;
        private readonly Func<IFlowEdgeChunksSet> _flowEdgeChunksSet;
    }
}
