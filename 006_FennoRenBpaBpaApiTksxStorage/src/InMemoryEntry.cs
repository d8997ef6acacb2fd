/*
 * Holds one entry in memory as an id, a parent id and a mutable byte payload, with UserData
 * starting at zero.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage {
    public class InMemoryEntry : ITksxEntry {
        public InMemoryEntry(IWENTRYID_DOMAIN id, IWENTRYID_DOMAIN parentId, byte[] data) {
            Id = id;
            ParentId = parentId;
            Data = data;
            UserData = 0;
        }

        public IWENTRYID_DOMAIN Id { get; }
        public IWENTRYID_DOMAIN ParentId { get; }
        public byte[] Data { get; set; }
        public uint UserData { get; set; }

        public override string ToString() {
            // Formats the three parts of the id, for example "#[type:guid:seq]", for display in
            // logs and debugging.
            return $"#[{Id.etEntryType}:{Id.guidEntryType}:{Id.dwSeqID}]";
        }
    }
}
