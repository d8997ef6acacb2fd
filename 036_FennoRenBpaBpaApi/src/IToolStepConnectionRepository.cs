/*
 * Reads, and replaces as one whole set, the connection headers held in a step's chunk data.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;

    public interface IToolStepConnectionRepository
    {
        IEnumerable<IToolConnectionHeader> All(IEntryChunksSet stepData);

        void ReplaceAll(IEntryChunksSet stepData, IEnumerable<IToolConnectionHeader> connectionHeaders);
    }
}
