/*
 * Takes a snapshot of an entry id's Id, Type and Scope at construction, casting Id and Scope to
 * int.
 */
using System;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class ImportEntryId : global::IImportEntryId
    {
        public ImportEntryId(IEntryId entryId)
        {
            Id = (int)entryId.Id;
            Type = entryId.Type;
            Scope = (int)entryId.Scope;
        }
        public Guid Type { get; }
        public int Id { get; }
        public int Scope { get; }
    }
}
