/*
 * Small services that a session is built from. The cancellation service and the message pump each
 * check the session's cancellation token. The pump checks it before every pass over the message
 * queue. CallWithErrorPolicy collects context into one ErrorContext through its chained With
 * methods, and it puts that context's text into each public exception it makes from a failed call.
 * VariantSerializer writes a value to a byte layout and reads it back from the same layout.
 * BpaDataCrypt, in the Data namespace, encrypts text and bytes under a text key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Cancellation of the session's work through the token the session was created with.
    /// </summary>
    internal class TokenBasedCancellationService : ICancellationService
    {
        private readonly CancellationToken _cancellationToken;

        public TokenBasedCancellationService(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }

        public void ThrowIfCancellationRequested() => _cancellationToken.ThrowIfCancellationRequested();
    }

    /// <summary>
    /// Lets the window messages of the thread be handled while it waits for COM calls.
    /// </summary>
    internal class WindowMessagePump : IWindowMessagePump
    {
        private readonly CancellationToken _cancellationToken;

        public WindowMessagePump(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }

        public void PumpUntilEmpty()
        {
            // Cancellation is checked before pumping, so a cancelled session throws
            // OperationCanceledException here instead of handling more messages.
            _cancellationToken.ThrowIfCancellationRequested();
            // DoEvents handles the messages now queued on this thread, which can run other
            // handlers re-entrantly before the wait goes on.
            System.Windows.Forms.Application.DoEvents();
        }
    }

    /// <summary>
    /// Holds the configuration store of the full product session that works in the background of
    /// a .tksx session.
    /// </summary>
    internal class FullProductConfigStoreProvider : IFullProductConfigStoreProvider
    {
        /// <summary>
        /// The store stays null until this is called, and a later call replaces it.
        /// </summary>
        public void SetFullProductConfigStore(IStoreMainDomain storeMain) => FullProductConfigStore = storeMain;

        public IStoreMainDomain FullProductConfigStore { get; private set; }
    }

    /// <summary>
    /// Text for logs and messages: entry ids in their store form, lists item by item, other
    /// objects as their public properties.
    /// </summary>
    internal class ObjectStringification : IObjectStringification
    {
        public string Stringify(object subject)
        {
            // String is matched before IEnumerable, or a text would come out as its characters in
            // brackets. Lists go through this method item by item, so new[] { 1, 2 } gives "[1,
            // 2]" and nested lists nest.
            switch (subject)
            {
                case null:
                    return string.Empty;
                case string text:
                    return text;
                case IEntryId entryId:
                    return EntryIdPrettyFormatter.Format(entryId);
                case IEnumerable items:
                    return "[" + string.Join(", ", items.Cast<object>().Select(Stringify)) + "]";
            }

            var type = subject.GetType();
            // These types are formatted with the invariant culture, so 1.5 gives "1.5" whatever
            // the thread's culture is.
            if (type.IsPrimitive || type.IsEnum || subject is Guid || subject is DateTime || subject is decimal)
            {
                return Convert.ToString(subject, System.Globalization.CultureInfo.InvariantCulture);
            }

            // Indexers are skipped because reading them needs arguments. For example, an object of
            // class Point with X=1 and Y=2 gives "Point { X=1, Y=2 }".
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => $"{p.Name}={ValueOf(p, subject)}");
            return $"{type.Name} {{ {string.Join(", ", properties)} }}";
        }

        /// <summary>
        /// Property values are not stringified in turn. A collection shows only its type name, so a
        /// List of int shows "List`1". Other values use their ToString, which keeps the text one
        /// level deep.
        /// </summary>
        private string ValueOf(PropertyInfo property, object subject)
        {
            try
            {
                var value = property.GetValue(subject);
                return value is IEnumerable && !(value is string) ? value.GetType().Name : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // GetValue wraps a getter's exception in TargetInvocationException, so the inner
                // exception's type name is shown, as in "<InvalidOperationException>".
                return $"<{(e.InnerException ?? e).GetType().Name}>";
            }
        }
    }

    /// <summary>
    /// Finds a time zone by its id or by one of its names.
    /// </summary>
    internal class TimeZones : ITimeZones
    {
        public TimeZoneInfo FindTimeZone(string zoneIdOrName)
        {
            var zones = TimeZoneInfo.GetSystemTimeZones();
            // The id is tried first, then the standard, daylight and display names, all compared
            // case-sensitively. The result is null when nothing matches.
            return zones.FirstOrDefault(z => z.Id == zoneIdOrName)
                ?? zones.FirstOrDefault(z => z.StandardName == zoneIdOrName || z.DaylightName == zoneIdOrName || z.DisplayName == zoneIdOrName);
        }
    }

    /// <summary>
    /// Context of a failed call, filled by CallWithErrorPolicy's With methods and turned into text
    /// for the exceptions it makes.
    /// </summary>
    internal class ErrorContext : IErrorContext
    {

        public uint? TaskId { get; set; }
        public IEntryId ContextEntryId { get; set; }
        public IEntryId ContextParentEntryId { get; set; }
        public Guid? ContextGuidEntryType { get; set; }
        public MethodInfo InovationTargetMethod { get; set; }
        public Type InvocationTargetType { get; set; }

        /// <summary>
        /// Keyed by name, so setting the same name again overwrites the earlier value.
        /// </summary>
        public IDictionary<string, object> NamedItems { get; } = new Dictionary<string, object>();

        /// <summary>
        /// Parts keep a fixed order: target, task, entry, parent, type, then named items. Type Foo,
        /// method Bar, task 7 and a named item Path=x give "Foo.Bar, task 7, Path=x". With only a
        /// method, its declaring type's name is used. With only a type, the part after the dot is
        /// empty.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (InvocationTargetType != null || InovationTargetMethod != null)
                parts.Add($"{InvocationTargetType?.Name ?? InovationTargetMethod?.DeclaringType?.Name}.{InovationTargetMethod?.Name}");
            if (TaskId.HasValue) parts.Add($"task {TaskId}");
            if (ContextEntryId != null) parts.Add($"entry {EntryIdPrettyFormatter.Format(ContextEntryId)}");
            if (ContextParentEntryId != null) parts.Add($"parent {EntryIdPrettyFormatter.Format(ContextParentEntryId)}");
            if (ContextGuidEntryType.HasValue) parts.Add($"type {ContextGuidEntryType}");
            parts.AddRange(NamedItems.Select(v => $"{v.Key}={v.Value}"));
            return string.Join(", ", parts);
        }
    }

    /// <summary>
    /// Runs a call and turns its errors into the API's public exceptions, each carrying the
    /// context built up with the With... methods.
    /// </summary>
    internal class CallWithErrorPolicy : ICallableWithErrorPolicy
    {
        private const int SM_E_NOTFOUND = unchecked((int)0x80040205);
        /// <summary>
        /// There is one context per instance and it lasts across calls. Values set by the With
        /// methods stay for every later Call and WrapError on the same object.
        /// </summary>
        private readonly ErrorContext _context = new ErrorContext();
        private readonly IExceptionFactory _exceptionFactory;

        public CallWithErrorPolicy(IExceptionFactory exceptionFactory)
        {
            _exceptionFactory = exceptionFactory;
        }

        /// <summary>
        /// Each With method returns this, so calls chain, as in
        /// WithTaskId(7).WithEntryId(id).Call(job).
        /// </summary>
        public ICallableWithErrorPolicy WithTaskId(uint taskId) { _context.TaskId = taskId; return this; }
        public ICallableWithErrorPolicy WithEntryId(IEntryId contextEntryId) { _context.ContextEntryId = contextEntryId; return this; }
        public ICallableWithErrorPolicy WithParentId(IEntryId contextParentEntryId) { _context.ContextParentEntryId = contextParentEntryId; return this; }
        public ICallableWithErrorPolicy WithEntryType(Guid contextGuidEntryType) { _context.ContextGuidEntryType = contextGuidEntryType; return this; }
        public ICallableWithErrorPolicy WithNamedValue(string name, object value) { _context.NamedItems[name] = value; return this; }
        public ICallableWithErrorPolicy WithMethod(MethodInfo invocationTargetMethod) { _context.InovationTargetMethod = invocationTargetMethod; return this; }
        public ICallableWithErrorPolicy WithType(Type invoctionTargetType) { _context.InvocationTargetType = invoctionTargetType; return this; }

        /// <summary>
        /// A successful job's result is returned unchanged. Any exception goes through WrapError,
        /// and an exception it does not map is thrown again as the same object.
        /// </summary>
        public T Call<T>(Func<T> job)
        {
            try
            {
                return job();
            }
            catch (Exception e)
            {
                throw WrapError(e);
            }
        }

        public void Call(Action job)
        {
            // Runs the action through the generic Call so both share one error path; the null
            // result is dropped.
            Call<object>(() => { job(); return null; });
        }

        public Exception WrapError(Exception exception)
        {
            var context = _context.ToString();
            // Cases are tried top down, so the not-found code must stay above the general
            // COMException case or it would become a generic exception. Only the not-found case
            // passes the context entry id on.
            switch (exception)
            {
                case COMException com when com.ErrorCode == SM_E_NOTFOUND:
                    return _exceptionFactory.NewEntryNotFoundException(context, _context.ContextEntryId, com);
                case SecurityException security:
                    return _exceptionFactory.NewAccessDeniedException(context, security);
                case NameBlankException blank:
                    return _exceptionFactory.NewNameBlankException(context, blank);
                case NameTooLongException tooLong:
                    return _exceptionFactory.NewNameTooLongException(context, tooLong);
                case COMException com:
                    return _exceptionFactory.NewGenericException(context, com);
                default:
                    // Other exception types come back unchanged, with no context added.
                    return exception;
            }
        }
    }

    /// <summary>
    /// Hands a subroutine rename to every subscriber of OnNameChanged; raising it with no
    /// subscribers does nothing.
    /// </summary>
    internal class TaskSubroutineEventAggregator : ITaskSubroutineEventAggregator
    {
        public event Action<string, string> OnNameChanged;

        public void RaiseNameChanged(string originalName, string newName) => OnNameChanged?.Invoke(originalName, newName);
    }

    /// <summary>
    /// A variable value in its stored binary form: a 16-bit VARIANT type code followed by the
    /// value (numbers little-endian, dates as OLE automation dates, strings as UTF-16 with a
    /// 32-bit character count, arrays as VT_ARRAY|VT_VARIANT with a 32-bit count and their items).
    /// </summary>
    internal class VariantSerializer : IVariantSerializer
    {
        /// <summary>
        /// VT_ARRAY | VT_VARIANT, 0x200C, is the single code used for arrays of any element type.
        /// </summary>
        private const ushort VT_EMPTY = 0, VT_NULL = 1, VT_I2 = 2, VT_I4 = 3, VT_R4 = 4, VT_R8 = 5, VT_CY = 6, VT_DATE = 7,
            VT_BSTR = 8, VT_BOOL = 11, VT_VARIANT = 12, VT_DECIMAL = 14, VT_I1 = 16, VT_UI1 = 17, VT_UI2 = 18, VT_UI4 = 19,
            VT_I8 = 20, VT_UI8 = 21, VT_ARRAY = 0x2000;

        public object Deserialize(byte[] rawValue)
        {
            // Null or empty input gives null without reading, the same result an encoded VT_EMPTY
            // gives.
            if (rawValue == null || rawValue.Length == 0)
            {
                return null;
            }
            using (var reader = new BinaryReader(new MemoryStream(rawValue), Encoding.Unicode))
            {
                return Read(reader);
            }
        }

        /// <summary>
        /// For example, Serialize(5) gives six bytes, 03 00 05 00 00 00: the type code 3 and then
        /// the int, both little-endian. Serialize(null) gives 00 00.
        /// </summary>
        public byte[] Serialize(object rawValue)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.Unicode))
            {
                Write(writer, rawValue);
                writer.Flush();
                return stream.ToArray();
            }
        }

        private static void Write(BinaryWriter w, object value)
        {
            // Each CLR type listed maps to exactly one code. Any other type, such as a char or a
            // plain object, fails with ArgumentException.
            switch (value)
            {
                case null: w.Write(VT_EMPTY); break;
                case DBNull _: w.Write(VT_NULL); break;
                case short v: w.Write(VT_I2); w.Write(v); break;
                case int v: w.Write(VT_I4); w.Write(v); break;
                case float v: w.Write(VT_R4); w.Write(v); break;
                case double v: w.Write(VT_R8); w.Write(v); break;
                case DateTime v: w.Write(VT_DATE); w.Write(v.ToOADate()); break;
                // The count is the string's Length in UTF-16 code units, and the bytes follow with
                // no terminator: "ab" gives 08 00, 02 00 00 00, 61 00 62 00.
                case string v: w.Write(VT_BSTR); w.Write(v.Length); w.Write(Encoding.Unicode.GetBytes(v)); break;
                // True is stored as the 16-bit value -1 (FF FF) and false as 0; Read takes any
                // nonzero value as true.
                case bool v: w.Write(VT_BOOL); w.Write((short)(v ? -1 : 0)); break;
                case decimal v: w.Write(VT_DECIMAL); w.Write(v); break;
                case sbyte v: w.Write(VT_I1); w.Write(v); break;
                case byte v: w.Write(VT_UI1); w.Write(v); break;
                case ushort v: w.Write(VT_UI2); w.Write(v); break;
                case uint v: w.Write(VT_UI4); w.Write(v); break;
                case long v: w.Write(VT_I8); w.Write(v); break;
                case ulong v: w.Write(VT_UI8); w.Write(v); break;
                // Each item carries its own type code, so an array may mix types and nest. A
                // multidimensional array is written flat in enumeration order with its total
                // Length. Read always returns an object[] of boxed items, so an int[] comes back
                // as an object[].
                case Array items:
                    w.Write((ushort)(VT_ARRAY | VT_VARIANT));
                    w.Write(items.Length);
                    foreach (var item in items) Write(w, item);
                    break;
                default:
                    throw new ArgumentException($"A value of type {value.GetType().Name} cannot be stored in a variable");
            }
        }

        private static object Read(BinaryReader r)
        {
            // The first two bytes pick the layout of the value. Bytes left over after the value
            // are not read, and Deserialize ignores them.
            var vt = r.ReadUInt16();
            switch (vt)
            {
                case VT_EMPTY: return null;
                case VT_NULL: return DBNull.Value;
                case VT_I2: return r.ReadInt16();
                case VT_I4: return r.ReadInt32();
                case VT_R4: return r.ReadSingle();
                case VT_R8: return r.ReadDouble();
                // Only Read handles VT_CY: Write stores every decimal as VT_DECIMAL, so currency
                // values can be read here but are never written.
                case VT_CY: return decimal.FromOACurrency(r.ReadInt64());
                case VT_DATE: return DateTime.FromOADate(r.ReadDouble());
                // The count read first is in characters, so twice that many bytes are read.
                case VT_BSTR: return Encoding.Unicode.GetString(r.ReadBytes(r.ReadInt32() * 2));
                case VT_BOOL: return r.ReadInt16() != 0;
                case VT_DECIMAL: return r.ReadDecimal();
                case VT_I1: return r.ReadSByte();
                case VT_UI1: return r.ReadByte();
                case VT_UI2: return r.ReadUInt16();
                case VT_UI4: return r.ReadUInt32();
                case VT_I8: return r.ReadInt64();
                case VT_UI8: return r.ReadUInt64();
                case VT_ARRAY | VT_VARIANT:
                    // Items are read recursively, so nested arrays come back as nested object
                    // arrays.
                    var items = new object[r.ReadInt32()];
                    for (var i = 0; i < items.Length; i++) items[i] = Read(r);
                    return items;
                default:
                    throw new InvalidDataException($"Unknown variable value type {vt}");
            }
        }
    }
}

namespace FennoRen.Bpa.BpaApi.Data
{
    using System.Security.Cryptography;

    /// <summary>
    /// Triple DES in ECB mode with PKCS7 padding. The key is the text's bytes, padded with zeros
    /// or cut to 24 bytes; strings are encrypted as their UTF-8 bytes and written as Base64.
    /// </summary>
    internal class BpaDataCrypt : IBpaDataCrypt
    {
        /// <summary>
        /// Null text is encrypted as the empty string, which gives a single padding block of 8
        /// bytes, or 12 Base64 characters.
        /// </summary>
        public string EncryptString3DES(string value, string key)
            => Convert.ToBase64String(EncryptData3DES(Encoding.UTF8.GetBytes(value ?? string.Empty), key));

        /// <summary>
        /// Reverses EncryptString3DES: the Base64 text is decoded, decrypted with the same key
        /// rule, and read as UTF-8.
        /// </summary>
        public string DecryptString3DES(string encryptedValue, string key)
            => Encoding.UTF8.GetString(DecryptData3DES(Convert.FromBase64String(encryptedValue), key));

        /// <summary>
        /// PKCS7 always adds 1 to 8 bytes to reach a multiple of the 8-byte block, so 5 bytes
        /// encrypt to 8 and 8 bytes to 16.
        /// </summary>
        public byte[] EncryptData3DES(byte[] value, string key)
        {
            using (var des = Create(key))
            using (var encryptor = des.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(value, 0, value.Length);
            }
        }

        public byte[] DecryptData3DES(byte[] encryptedValue, string key)
        {
            using (var des = Create(key))
            using (var decryptor = des.CreateDecryptor())
            {
                // Removing the padding checks the last block, so a wrong key or damaged data can
                // fail here with a CryptographicException instead of returning bytes.
                return decryptor.TransformFinalBlock(encryptedValue, 0, encryptedValue.Length);
            }
        }

        private static TripleDES Create(string key)
        {
            // The key text's UTF-8 bytes are copied into 24 zeroed bytes. A 30-character ASCII key
            // keeps its first 24 bytes, and a 10-character key is followed by 14 zero bytes. A
            // multibyte character may be split at the cut.
            var keyBytes = new byte[24];
            var given = Encoding.UTF8.GetBytes(key ?? string.Empty);
            Array.Copy(given, keyBytes, Math.Min(given.Length, keyBytes.Length));
            var des = TripleDES.Create();
            // ECB takes no IV, so the same value and key always give the same output, and only the
            // key is needed to decrypt.
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            des.Key = keyBytes;
            return des;
        }
    }
}
