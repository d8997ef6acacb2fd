using System;
using System.Collections.Generic;
using System.Threading;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    // Stand-ins for the product's C++/CLI "NativeServices" classes, which are not in the sources.
    // They keep the managed callers compiling; every call that needs the native code throws
    // NotSupportedException.

    internal static class NativeServicesNotAvailable
    {
        public static NotSupportedException Error(string what) =>
            new NotSupportedException(what + " needs the product's native services, which are not part of this build.");
    }

    /// <summary>Repository row search and CSV import/export of the native repository services.</summary>
    internal unsafe class NativeRepositoryServices
    {
        public NativeRepositoryServices(IntPtr clientConnector, IntPtr chunkStore, IntPtr entryStore,
            IWENTRYID currentUser, IWENTRYID repository, IWENTRYID schema) { }

        public IEnumerable<IWENTRYID> FindRowDataEntries(char* key, bool isKeySearch, bool isCaseSensitive, bool isExactMatch, int columnNumber) =>
            throw NativeServicesNotAvailable.Error("Repository search");

        public IEnumerable<IWENTRYID> FindRowDataEntriesAdvanced(IntPtr[] terms, CancellationToken ct, Action<IWENTRYID> onFoundRow) =>
            throw NativeServicesNotAvailable.Error("Repository search");

        public void ExportCsv(IntPtr output, IntPtr delimiter, IntPtr textQualifier, bool generateColumnHeadings, IExportDialogProgressDialogWrapper callback) =>
            throw NativeServicesNotAvailable.Error("Repository CSV export");

        public void ImportCsv(IntPtr input, IntPtr delimiters, IntPtr textQualifier, bool generateColumnHeadings, IExportDialogProgressDialogWrapper callback) =>
            throw NativeServicesNotAvailable.Error("Repository CSV import");

        public void AddNewRow(IntPtr[] rowData) => throw NativeServicesNotAvailable.Error("Adding a repository row");
    }

    /// <summary>The product's COM password crypter.</summary>
    internal class DataCrypt3
    {
        public void EncryptString3DES(string key, string text, out string result) =>
            throw NativeServicesNotAvailable.Error("Password encryption (DataCrypt3)");
    }

    internal class NativeCompressor
    {
        public byte[] Decompress(byte[] data) => throw NativeServicesNotAvailable.Error("Repository value decompression");
    }

    internal class NativeCryptor
    {
        public byte[] Decrypt(byte[] data) => throw NativeServicesNotAvailable.Error("Repository value decryption");
    }

    /// <summary>Turns a stored VARIANT value into text; only the plain string forms are known here.</summary>
    internal class VariantStringifier
    {
        public string Stringify(int variantType, byte[] data)
        {
            const int VT_BSTR = 8;
            const int VT_LPSTR = 30;
            const int VT_LPWSTR = 31;
            switch (variantType)
            {
                case VT_BSTR:
                case VT_LPWSTR:
                    return System.Text.Encoding.Unicode.GetString(data).TrimEnd('\0');
                case VT_LPSTR:
                    return System.Text.Encoding.Default.GetString(data).TrimEnd('\0');
                default:
                    throw NativeServicesNotAvailable.Error($"Converting VARIANT type {variantType} to text");
            }
        }
    }

    /// <summary>Solution export callback used when no UI is shown; forwards to the given delegate.</summary>
    internal class ExportDialogNoUICallback
    {
        private readonly Func<object, object, string> _callback;
        public ExportDialogNoUICallback(Func<object, object, string> callback) { _callback = callback; }
        public string Invoke(object parameters, object root) => _callback?.Invoke(parameters, root);
    }
}

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.ConnectionXmls.ConnectionXmlRepositories.ManagedItsdknBased.StandardRepositories
{
    /// <summary>
    /// Stand-in for the SAP Business One tool's connection model (the tool is not in the sources).
    /// </summary>
    internal static class SapCsXmlModel
    {
        public class SapCsConnection { }
    }
}

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Which index of the table of contents a lookup searches. Only Parent is used here; the
    /// native numbers are not in the sources, these are chosen.
    /// </summary>
    internal enum TableOfContentSeekType : uint
    {
        Lookup1 = 1,
        Lookup2 = 2,
        Lookup3 = 3,
        Lookup4 = 4,
        Parent = 5,
    }

    /// <summary>System task commands for IClientConnector.DoSysTask; the number is chosen here.</summary>
    internal static class SysTask
    {
        public const uint DoSysMigrateTasksDatabase = 1;
    }
}
