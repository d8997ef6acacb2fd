/*
 * Gives typed get and add access to a fixed set of named chunks on an entry's chunk set: text
 * chunks for the name, description, cached user names and version, file-time chunks for the
 * created and modified times, and entry-id chunks for the users. Text getters go through Text, so
 * an absent chunk reads as an empty string. The version getter falls back to 1.0. Add methods turn
 * null text into an empty string and a null Version into 1.0 before writing, and they return T, so
 * a chain of Add calls keeps the caller's type.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A time read from a well-known time chunk. Converts to DateTime without a cast and also
    /// offers Value, so callers may treat it like a nullable.
    /// </summary>
    public readonly struct ChunkTime
    {
        public ChunkTime(DateTime value) { Value = value; }
        public DateTime Value { get; }
        public static implicit operator DateTime(ChunkTime t) => t.Value;
        /// <summary>
        /// Goes through DateTime's own implicit conversion, so the offset follows the value's Kind:
        /// Local gives the machine's local offset and Utc gives zero.
        /// </summary>
        public static implicit operator DateTimeOffset(ChunkTime t) => t.Value;
        /// <summary>
        /// Formats with the current culture, the same as DateTime.ToString().
        /// </summary>
        public override string ToString() => Value.ToString();
    }

    /// <summary>
    /// Access to the chunks most entries carry (name, description, times, users, owner, version).
    /// The chunk names for users, owner and version were not in the sources and are chosen here.
    /// </summary>
    public static class WellKnownChunkExtensions
    {
        /// <summary>
        /// Each chunk name is four characters. NAME, DESC, TIME, UPDT and OWNR are repeated in
        /// WellKnownChunkTypes, so a change made here must be made there too, or the two will name
        /// different chunks.
        /// </summary>
        public const string NameChunk = "NAME";
        public const string DescriptionChunk = "DESC";
        public const string CreatedAtChunk = "TIME";
        public const string ModifiedAtChunk = "UPDT";
        public const string OwnerUserChunk = "OWNR";
        public const string OwnerCachedUserNameChunk = "OWNN";
        public const string CreatedByUserChunk = "CRBY";
        public const string CreatedByCachedUserNameChunk = "CRBN";
        public const string ModifiedByUserChunk = "MDBY";
        public const string ModifiedByCachedUserNameChunk = "MDBN";
        public const string VersionChunk = "VERS";

        /// <summary>
        /// GetTextChunk is only called for a chunk that is present. An absent chunk gives an empty
        /// string.
        /// </summary>
        private static string Text(IEntryChunksSet c, string name) =>
            c.IsChunkPresent(name) ? c.GetTextChunk(name) : string.Empty;

        public static bool IsNamePresent(this IEntryChunksSet c) => c.IsChunkPresent(NameChunk);
        public static string GetName(this IEntryChunksSet c) => Text(c, NameChunk);
        /// <summary>
        /// A null name is stored as empty text. After AddName(null), IsNamePresent is true and
        /// GetName returns "".
        /// </summary>
        public static T AddName<T>(this T c, string value) where T : IEntryChunksSet => c.AddTextChunk(NameChunk, value ?? string.Empty);

        public static bool IsDescriptionPresent(this IEntryChunksSet c) => c.IsChunkPresent(DescriptionChunk);
        public static string GetDescription(this IEntryChunksSet c) => Text(c, DescriptionChunk);
        public static T AddDescription<T>(this T c, string value) where T : IEntryChunksSet => c.AddTextChunk(DescriptionChunk, value ?? string.Empty);

        /// <summary>
        /// The stored file time is read as local time and wrapped, so callers can use it directly
        /// as a DateTime or a DateTimeOffset.
        /// </summary>
        public static ChunkTime GetCreatedAt(this IEntryChunksSet c) => new ChunkTime(c.GetLocalFileTimeChunk(CreatedAtChunk));
        public static T AddCreatedAt<T>(this T c, DateTime value) where T : IEntryChunksSet => c.AddFileTimeChunk(CreatedAtChunk, value);
        /// <summary>
        /// Only value.LocalDateTime is stored, so the offset is lost. For example, 12:00 at +02:00
        /// on a machine at +01:00 is stored as 11:00.
        /// </summary>
        public static T AddCreatedAt<T>(this T c, DateTimeOffset value) where T : IEntryChunksSet => c.AddFileTimeChunk(CreatedAtChunk, value.LocalDateTime);
        public static ChunkTime GetModifiedAt(this IEntryChunksSet c) => new ChunkTime(c.GetLocalFileTimeChunk(ModifiedAtChunk));
        public static T AddModifiedAt<T>(this T c, DateTime value) where T : IEntryChunksSet => c.AddFileTimeChunk(ModifiedAtChunk, value);
        public static T AddModifiedAt<T>(this T c, DateTimeOffset value) where T : IEntryChunksSet => c.AddFileTimeChunk(ModifiedAtChunk, value.LocalDateTime);

        /// <summary>
        /// The getters return the native IWENTRYID_DOMAIN while the setters take IEntryId;
        /// EntryIdFactory.CreateEntryId(IWENTRYID_DOMAIN) turns the result back into an IEntryId.
        /// </summary>
        public static IWENTRYID_DOMAIN GetCreatedByUser(this IEntryChunksSet c) => c.GetEntryIdChunk(CreatedByUserChunk);
        public static T AddCreatedByUser<T>(this T c, IEntryId id) where T : IEntryChunksSet => c.AddEntryIdChunk(CreatedByUserChunk, id);
        public static IWENTRYID_DOMAIN GetModifiedByUser(this IEntryChunksSet c) => c.GetEntryIdChunk(ModifiedByUserChunk);
        public static T AddModifiedByUser<T>(this T c, IEntryId id) where T : IEntryChunksSet => c.AddEntryIdChunk(ModifiedByUserChunk, id);
        public static IWENTRYID_DOMAIN GetOwnerUser(this IEntryChunksSet c) => c.GetEntryIdChunk(OwnerUserChunk);
        public static T AddOwnerUser<T>(this T c, IEntryId id) where T : IEntryChunksSet => c.AddEntryIdChunk(OwnerUserChunk, id);

        /// <summary>
        /// The cached names are text chunks separate from the user id chunks, and nothing here
        /// keeps a name in step with its id.
        /// </summary>
        public static string GetCreatedByCachedUserName(this IEntryChunksSet c) => Text(c, CreatedByCachedUserNameChunk);
        public static T AddCreatedByCachedUserName<T>(this T c, string v) where T : IEntryChunksSet => c.AddTextChunk(CreatedByCachedUserNameChunk, v ?? string.Empty);
        public static string GetModifiedByCachedUserName(this IEntryChunksSet c) => Text(c, ModifiedByCachedUserNameChunk);
        public static T AddModifiedByCachedUserName<T>(this T c, string v) where T : IEntryChunksSet => c.AddTextChunk(ModifiedByCachedUserNameChunk, v ?? string.Empty);
        public static string GetOwnerCachedUserName(this IEntryChunksSet c) => Text(c, OwnerCachedUserNameChunk);
        public static T AddOwnerCachedUserName<T>(this T c, string v) where T : IEntryChunksSet => c.AddTextChunk(OwnerCachedUserNameChunk, v ?? string.Empty);

        /// <summary>
        /// For example, "2.1" gives 2.1, while an absent chunk, "abc" or a bare "3" gives 1.0,
        /// because Version.TryParse needs at least major.minor.
        /// </summary>
        public static Version GetVersionChunk(this IEntryChunksSet c) =>
            c.IsChunkPresent(VersionChunk) && Version.TryParse(c.GetTextChunk(VersionChunk), out var v) ? v : new Version(1, 0);
        /// <summary>
        /// Version.ToString writes only the parts that are set, so new Version(2, 1, 5) is stored
        /// as "2.1.5" and a null version as "1.0".
        /// </summary>
        public static T AddVersionChunk<T>(this T c, Version v) where T : IEntryChunksSet => c.AddTextChunk(VersionChunk, (v ?? new Version(1, 0)).ToString());
    }
}
