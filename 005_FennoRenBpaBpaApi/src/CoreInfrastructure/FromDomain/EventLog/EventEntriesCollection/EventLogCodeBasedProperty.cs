/*
 * Gives value semantics to a wrapper around a struct code, deriving equality, hashing and text
 * from Code alone.
 */
using System;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal class EventLogCodeBasedProperty<TRoot, TCode>
        : IObject
        , ICodeProvider<TCode>
        where TRoot : class, ICodeProvider<TCode>
        where TCode:struct
    {
        public TCode Code { get; }

        public override bool Equals(object obj)
        {
            // obj must be a TRoot, so a null or a wrapper of another type with the same numeric
            // code compares unequal.
            if (!(obj is TRoot b))
            {
                return false;
            }
            return Code.Equals(b.Code);
        }
        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }
        public override string ToString()
        {
            return Code.ToString();
        }
        public EventLogCodeBasedProperty(TCode code)
        {
            Code = code;
        }
    }
}
