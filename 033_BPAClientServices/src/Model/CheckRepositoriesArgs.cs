/*
 * Pairs a set of repository entry IDs with one selected-or-not flag.
 */
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public class CheckRepositoriesArgs
    {
        public IEnumerable<IEntryId> Repositories { get; internal set; }

        public bool Selected { get; set; }
    }
}
