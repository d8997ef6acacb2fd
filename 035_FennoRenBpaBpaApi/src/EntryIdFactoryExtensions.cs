using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// CreateEntryId from the entry type enums of the native structures (same numbers as the
    /// scope).
    /// </summary>
    internal static class EntryIdFactoryExtensions
    {
        public static IEntryId CreateEntryId(this IEntryIdFactory factory, ENTRYTYPE_DOMAIN scope, Guid type, uint id) =>
            factory.CreateEntryId((uint)scope, type, id);

        public static IEntryId CreateEntryId(this IEntryIdFactory factory, IWTYPESLib.ENTRYTYPE scope, Guid type, uint id) =>
            factory.CreateEntryId((uint)scope, type, id);
    }

    internal static class SystemRegistry32Extensions
    {
        /// <summary>The default value of a sub key, e.g. the DLL path under "InprocServer32".</summary>
        public static string GetStringValue(this ISystemRegistry32 registry, string subKey) =>
            registry.GetStringValue(subKey, string.Empty);
    }
}
