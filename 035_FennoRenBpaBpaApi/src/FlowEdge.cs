/*
 * Read-only view of a flow edge that holds no state of its own: it forwards its endpoints and its
 * raw chunk data to the wrapped IFlowEdgeChunksSet, so each read reflects that set's current
 * contents.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class FlowEdge : IFlowEdge
    {
        public FlowEdge(IFlowEdgeChunksSet chunksSet)
        {
            _chunksSet = chunksSet;
        }

        public IEntryId To
        {
            get
            {
                return _chunksSet.To;
            }
        }

        public IEntryId From
        {
            get
            {
                return _chunksSet.From;
            }
        }

        public IEntryChunksSet ToChunksSet()
        {
            return _chunksSet.Data;
        }

        readonly IFlowEdgeChunksSet _chunksSet;
    }
}
