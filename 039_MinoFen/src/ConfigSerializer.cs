/*
 * Maps objects to and from an IStoreEntry by reflection: every property marked with
 * StoreFieldAttribute is read or written under the attribute's Name, and the attribute's
 * Serializer converts between the property type and the stored value.
 */
using System.Collections.Generic;
using System.Linq;
using MelvitoData;
using System.Reflection;
using RALVANO.StrongTypes;

namespace MinoFen
{
    internal static class TypeStoreFields<T>
    {
        /// <summary>
        /// Computed once per closed type T, since each generic instantiation has its own static
        /// fields, so the reflection runs only on first use.
        /// </summary>
        public static readonly PropertyInfo[] Properties = Filter(typeof(T).GetProperties()).ToArray();

        private static IEnumerable<TMember> Filter<TMember>(IEnumerable<TMember> items)
            where TMember : MemberInfo
        {
            return items.Where(e => e.IsDefined(typeof(StoreFieldAttribute)));
        }

        public static StoreFieldAttribute GetStoreFieldAttribute(PropertyInfo e)
        {
            return e.GetCustomAttribute<StoreFieldAttribute>(false);
        }
    }

    public static class ConfigSerializer<T>
        where T : new()
    {
        public static T Deserialize(IStoreEntry entry)
        {
            // Starts from a new T, so a field missing from the entry leaves that property at
            // whatever value the parameterless constructor gave it.
            var t = new T();
            foreach (var property in TypeStoreFields<T>.Properties)
            {
                var sfattr = TypeStoreFields<T>.GetStoreFieldAttribute(property);
                object val;
                try
                {
                    val = entry.GetField(sfattr.Name);
                }
                catch (FieldNotFoundException)
                {
                    continue;
                }
                var value = sfattr.Serializer.Deserialize(property.PropertyType, val);
                property.SetValue(t, value);
            }
            return t;
        }

        public static void Serialize(IStoreEntry entry, T obj)
        {
            foreach (var property in TypeStoreFields<T>.Properties)
            {
                var sfattr = TypeStoreFields<T>.GetStoreFieldAttribute(property);
                // Properties whose attribute is read-only are still loaded by Deserialize but
                // never written back to the entry.
                if (sfattr.IsReadOnly) continue;
                var value = property.GetValue(obj);
                var tiValue = sfattr.Serializer.Serialize(property.PropertyType, value);
                entry.SetField(sfattr.Name, tiValue);
            }
        }
    }
}
