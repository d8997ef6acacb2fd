/*
 * Models entry ids as a scope, a type guid and a sequence number, and converts them to and from
 * the native IWENTRYID_DOMAIN structure and the bracketed text form. EntryIdFactory makes every id
 * through the pretty-string factory. All three id classes inherit value equality and ToString from
 * EntryIdSetExplicitly, so they compare and print alike. EntryIdPrettyFormatter builds name tables
 * once by reflection and uses them both to print and to parse. EntryIdSequence asks the
 * configuration store for fresh ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FennoRen.Bpa.BpaApi.Scopes.Shortcuts;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IEntryIdSetExplicitly : IEntryId
    {
    }

    internal interface IEntryIdFromTcEntryId : IEntryId
    {
    }

    internal interface IEntryIdPrettyToString : IEntryId
    {
    }

    /// <summary>
    /// An entry id given by its three parts. Two ids are equal when all three parts are.
    /// </summary>
    internal class EntryIdSetExplicitly : IEntryIdSetExplicitly
    {
        public EntryIdSetExplicitly(EntryScopeEnum scope, Guid type, uint id)
        {
            Scope = scope;
            Type = type;
            Id = id;
        }

        public EntryScopeEnum Scope { get; }
        public uint Id { get; }
        public Guid Type { get; }

        public override bool Equals(object obj)
        {
            // Accepts any IEntryId, so an EntryIdFromTcEntryId and an EntryIdPrettyToString with
            // the same three parts are equal.
            return obj is IEntryId other && other.Scope == Scope && other.Type == Type && other.Id == Id;
        }

        public override int GetHashCode()
        {
            // Equal parts give equal hashes, which keeps the id usable as a dictionary key next to
            // Equals.
            return Id.GetHashCode() ^ Type.GetHashCode() ^ ((int)Scope).GetHashCode();
        }

        public override string ToString()
        {
            return EntryIdPrettyFormatter.Format(this);
        }
    }

    /// <summary>
    /// An entry id read from the store's native entry id.
    /// </summary>
    internal class EntryIdFromTcEntryId : EntryIdSetExplicitly, IEntryIdFromTcEntryId
    {
        /// <summary>
        /// The native entry type is cast to EntryScopeEnum by number, which relies on both enums
        /// using the same numbers.
        /// </summary>
        public EntryIdFromTcEntryId(IWENTRYID_DOMAIN entryId)
            : base((EntryScopeEnum)entryId.etEntryType, entryId.guidEntryType, entryId.dwSeqID)
        {
        }
    }

    /// <summary>
    /// An entry id that prints itself in the form of the .tksx files, "[ET_TASK:ETGUID_TASK:5]".
    /// </summary>
    internal class EntryIdPrettyToString : EntryIdSetExplicitly, IEntryIdPrettyToString
    {
        public EntryIdPrettyToString(EntryScopeEnum scope, Guid type, uint id) : base(scope, type, id)
        {
        }
    }

    internal class SpecializedEntryIdPrettyToStringFactory : ISpecializedEntryIdPrettyToStringFactory
    {
        public IEntryId CreateFromExplicitValues(EntryScopeEnum scope, Guid type, uint id)
        {
            return new EntryIdPrettyToString(scope, type, id);
        }

        public IEntryId CreateFromInteropEntryId(IWENTRYID_DOMAIN entryId)
        {
            // Makes the same cast as EntryIdFromTcEntryId, but the result is an
            // EntryIdPrettyToString.
            return new EntryIdPrettyToString((EntryScopeEnum)entryId.etEntryType, entryId.guidEntryType, entryId.dwSeqID);
        }
    }

    internal class EntryIdFactory : IEntryIdFactory
    {
        private readonly ISpecializedEntryIdPrettyToStringFactory _factory;

        public EntryIdFactory(ISpecializedEntryIdPrettyToStringFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// The store root: id 0, root scope, no type.
        /// </summary>
        public IEntryId CreateRootEntryId() => _factory.CreateFromExplicitValues(EntryScopeEnum.ES_ROOT, Guid.Empty, 0);

        /// <summary>
        /// The number is cast directly. A scope with no named member still gives an id, and Format
        /// prints it as a number.
        /// </summary>
        public IEntryId CreateEntryId(uint scope, Guid type, uint id) => _factory.CreateFromExplicitValues((EntryScopeEnum)scope, type, id);

        public IEntryId CreateEntryId(EntryScopeEnum scope, Guid type, uint id) => _factory.CreateFromExplicitValues(scope, type, id);

        public IEntryId CreateEntryId(IWENTRYID_DOMAIN entryId) => _factory.CreateFromInteropEntryId(entryId);

        public IWENTRYID_DOMAIN CreateTcIwEntryId(IEntryId entryId)
            => CreateTcIwEntryId(entryId.Scope, entryId.Type, entryId.Id);

        /// <summary>
        /// A default structure: scope zero, an empty guid and id 0.
        /// </summary>
        public IWENTRYID_DOMAIN CreateTcIwEntryId() => new IWENTRYID_DOMAIN();

        /// <summary>
        /// Reverses CreateFromInteropEntryId, so a round trip keeps all three parts.
        /// </summary>
        public IWENTRYID_DOMAIN CreateTcIwEntryId(EntryScopeEnum scope, Guid type, uint id)
            => new IWENTRYID_DOMAIN { etEntryType = (ENTRYTYPE_DOMAIN)scope, guidEntryType = type, dwSeqID = id };
    }

    /// <summary>
    /// Writes and reads entry ids as "[scope:type:id]": the scope as its ET_ name (or number),
    /// the type as the name of its EntryType field (or the guid), the id as a number.
    /// </summary>
    internal class EntryIdPrettyFormatter : IEntryIdPrettyFormatter
    {
        /// <summary>
        /// Only names starting with "ET_" are listed. Grouping by value and taking the first keeps
        /// one name per number, so two names for the same number do not make ToDictionary throw.
        /// </summary>
        private static readonly Dictionary<int, string> ScopeNames = typeof(EntryScopeEnum)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.Name.StartsWith("ET_"))
            .GroupBy(f => (int)f.GetValue(null))
            .ToDictionary(g => g.Key, g => g.First().Name);

        /// <summary>
        /// A list rather than a dictionary, so repeated names or guids are allowed. Both lookups
        /// take the first match.
        /// </summary>
        private static readonly List<KeyValuePair<string, Guid>> TypeNames = typeof(EntryType)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(Guid))
            .Select(f => new KeyValuePair<string, Guid>(f.Name, (Guid)f.GetValue(null)))
            .Concat(new[]
            {
                new KeyValuePair<string, Guid>(nameof(ShortcutGroupDataRepository.ETGUID_GROUP), ShortcutGroupDataRepository.ETGUID_GROUP),
                new KeyValuePair<string, Guid>(nameof(ShortcutDataRepository.ETGUID_SHORTCUT), ShortcutDataRepository.ETGUID_SHORTCUT),
            })
            .ToList();

        private readonly IEntryIdFactory _entryIdFactory;

        public EntryIdPrettyFormatter(IEntryIdFactory entryIdFactory)
        {
            _entryIdFactory = entryIdFactory;
        }

        public string ToString(IEntryId entryId) => Format(entryId);

        public IEntryId Parse(string entryIdString)
        {
            // Null is treated as empty. An empty string splits into one part and ends in a
            // FormatException.
            var text = (entryIdString ?? "").Trim();
            // The brackets are optional, and are stripped only when both are present.
            // "ET_TASK:ETGUID_TASK:5" parses like "[ET_TASK:ETGUID_TASK:5]", but in "[a:b:5" the
            // "[" stays and the scope parse fails.
            if (text.StartsWith("[") && text.EndsWith("]"))
            {
                text = text.Substring(1, text.Length - 2);
            }
            // A guid in "D" form has no colons, so a valid id always splits into exactly three
            // parts.
            var parts = text.Split(':');
            if (parts.Length != 3)
            {
                throw new FormatException($"Not an entry id: '{entryIdString}'");
            }

            EntryScopeEnum scope;
            // A number is tried first, matching Format's fallback. "[42:...:5]" gives scope 42
            // even without a named member.
            if (int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var scopeNumber))
            {
                scope = (EntryScopeEnum)scopeNumber;
            }
            else
            {
                // Accepts any EntryScopeEnum member name, case-sensitive, not only ET_ names. An
                // unknown name throws ArgumentException.
                scope = (EntryScopeEnum)Enum.Parse(typeof(EntryScopeEnum), parts[0]);
            }

            var typeName = TypeNames.FirstOrDefault(t => t.Key == parts[1]);
            // A known type name wins. Any other text goes to Guid.Parse, which throws
            // FormatException for text that is not a guid.
            var type = typeName.Key != null ? typeName.Value : Guid.Parse(parts[1]);
            // A negative id or one above 4294967295 throws.
            var id = uint.Parse(parts[2], CultureInfo.InvariantCulture);
            // Going through the factory means the parsed id prints in the same bracket form.
            return _entryIdFactory.CreateEntryId(scope, type, id);
        }

        internal static string Format(IEntryId entryId)
        {
            var scope = ScopeNames.TryGetValue((int)entryId.Scope, out var scopeName)
                ? scopeName
                : ((int)entryId.Scope).ToString(CultureInfo.InvariantCulture);
            var typeName = TypeNames.FirstOrDefault(t => t.Value == entryId.Type);
            // Falls back to the guid in "D" form. Both fallbacks are forms Parse reads back, so
            // Format output parses to an equal id.
            var type = typeName.Key ?? entryId.Type.ToString("D");
            return $"[{scope}:{type}:{entryId.Id.ToString(CultureInfo.InvariantCulture)}]";
        }
    }

    /// <summary>
    /// New entry ids come from the configuration store, which numbers them per scope and type.
    /// </summary>
    internal class EntryIdSequence : IEntryIdSequence
    {
        private readonly IConfigStore _configStore;

        public EntryIdSequence(IConfigStore configStore)
        {
            _configStore = configStore;
        }

        /// <summary>
        /// Folder, task, shortcut-group and shortcut ids each use a fixed scope and type. The two
        /// shortcut kinds share the user-settings scope.
        /// </summary>
        public IEntryId NextFolderId() => NextId(EntryScopeEnum.FolderDefinition, EntryType.ETGUID_FOLDER);

        public IEntryId NextTaskId() => NextId(EntryScopeEnum.TaskDefinition, EntryType.ETGUID_TASK);

        public IEntryId NextShortcutGroupId() => NextId(EntryScopeEnum.etUserSettings, ShortcutGroupDataRepository.ETGUID_GROUP);

        public IEntryId NextShortcutId() => NextId(EntryScopeEnum.etUserSettings, ShortcutDataRepository.ETGUID_SHORTCUT);

        /// <summary>
        /// The scope is cast to the native enum by number, and the store hands out the next number
        /// for that scope and type.
        /// </summary>
        public IEntryId NextId(EntryScopeEnum scope, Guid type) => _configStore.CreateEntry((ENTRYTYPE_DOMAIN)scope, type);
    }
}
