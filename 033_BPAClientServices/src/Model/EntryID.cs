/*
 * Identifies an entry by its scope, type GUID and numeric id, and compares instances by those
 * three values against any IEntryId implementation. Instances can be copied from another IEntryId
 * or converted implicitly from the native IWENTRYID structure.
 */
using FennoRen.Bpa.BpaApi;
using IWTYPESLib;
using System;

namespace BPAClientServices.Model
{
    public class EntryID : IEntryId
    {
        public EntryID()
        {
        }

        /// <summary>
        /// A null source leaves scope, id and type at their defaults instead of throwing.
        /// </summary>
        public EntryID(IEntryId eid)
        {
            if (eid != null)
            {
                Scope = eid.Scope;
                Id = eid.Id;
                Type = eid.Type;
            }
        }

        public EntryID(EntryScopeEnum scope, Guid type, uint id)
        {
            Scope = scope;
            Id = id;
            Type = type;
        }

        public static bool operator ==(EntryID eid1, IEntryId eid2)
        {
            // This reference check makes two nulls equal. The next check makes a single null
            // unequal, so Equals is never called on null.
            if (ReferenceEquals(eid1, eid2))
                return true;
            if (ReferenceEquals(eid1, null) || ReferenceEquals(eid2, null))
                return false;
            return eid1.Equals(eid2);
        }

        public static bool operator ==(EntryID eid1, EntryID eid2)
        {
            return eid1 == (IEntryId) eid2;
        }

        public static bool operator !=(EntryID eid1, EntryID eid2)
        {
            return !(eid1 == eid2);
        }

        public static bool operator !=(EntryID eid1, IEntryId eid2)
        {
            return !(eid1 == eid2);
        }

        public static implicit operator EntryID(IWENTRYID eidnative)
        {
            // The native entry type is cast straight to the scope enum, so their numeric values
            // must line up.
            return new EntryID {Id = eidnative.dwSeqID, Scope = (EntryScopeEnum)eidnative.etEntryType, Type = eidnative.guidEntryType};
        }

        public EntryScopeEnum Scope { get; set; }
        public UInt32 Id { get; set; }
        public Guid Type { get; set; }

        public override bool Equals(object obj)
        {
            // Objects that are not IEntryId fall back to reference equality.
            if (!(obj is IEntryId e))
                return base.Equals(obj);
            return e.Id == Id && e.Scope == Scope && e.Type == Type;
        }

        /// <summary>
        /// XORs the three field hashes, so instances that Equals treats as equal get the same hash.
        /// </summary>
        public override int GetHashCode() { return Id.GetHashCode() ^ Type.GetHashCode() ^ Scope.GetHashCode(); }

        /// <summary>
        /// Both arguments must be non-null, since Scope is read from each.
        /// </summary>
        public static bool SameScope(EntryID id1, EntryID id2) { return id1.Scope == id2.Scope; }
        public bool IsEvent => Scope == EntryScopeEnum.ES_EVENT;
    }
}
