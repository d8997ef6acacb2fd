/*
 * Wraps one native repository-services object in managed methods for single-key row search,
 * multi-term row search, adding a row, and CSV import and export. The constructor turns the client
 * connector, both stores, and the schema, repository and current-user ids into COM pointers and
 * interop entry ids. It then builds a single NativeRepositoryServices instance and captures it in
 * delegates kept in readonly fields; the public methods only forward to those delegates. Each
 * delegate converts managed inputs into native memory, makes the native call, and maps any
 * returned interop ids back through the entry id factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using FennoRen.Bpa.BpaApi.Domain.Repositories;
using FennoRen.Bpa.BpaApi.NativeServices;
using FennoRen.Bpa.BpaApi.NativeServices.Enums;
using FennoRen.Bpa.BpaApi.NativeTypes;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class NativeRepositoryServicesManagedWrapper
    {
        private readonly Action<Dictionary<string, string>> _newRow;
        private readonly Action<string, string, string, bool, IRepositoryImportExportCallback> _exportCsv;
        private readonly Action<string, string, string, bool, IRepositoryImportExportCallback> _importCsv;
        /// <summary>
        /// Parameters in order: search key, key-search flag, case-sensitivity flag, exact-match
        /// flag, and column number.
        /// </summary>
        private readonly Func<string, bool, bool, bool, uint, IEnumerable<IEntryId>> _findRows;
        private readonly Func<
            IEnumerable<IRepositorySearchTerm>,
            Action<IEntryId>,
            CancellationToken,
            IEnumerable<IEntryId>
        > _findRowsAdvanced;

        /// <summary>
        /// Marked unsafe because the single-key search pins the key string and hands a raw char
        /// pointer to native code.
        /// </summary>
        public unsafe NativeRepositoryServicesManagedWrapper(
            IEntryId parentId,
            IRepository repository,
            IRepositorySchema schema,
            IRepositoryStore repositoryStore,
            IEntryIdFactory entryIdFactory,
            Func<IClientConnector> getClientConnector,
            IInProcessComConfigStoreProvider nativeConfigStore,
            IInProcessComRepositoryStoreProvider nativeRepositoryStore,
            ICurrentUserProvider currentUserProvider)
        {
            // Raw COM pointers are produced for the native constructor: the connector as IUnknown,
            // and both the config store and the repository store as IStoreMain.
            var clientConnectorPtr = Marshal.GetIUnknownForObject(getClientConnector());
            var chunkStorePtr = Marshal.GetComInterfaceForObject(nativeConfigStore.Store, typeof(IStoreMain));
            var entryStorePtr = Marshal.GetComInterfaceForObject(nativeRepositoryStore.Store, typeof(IStoreMain));
            // Each managed id is converted first to the TC IW entry id form and then to its
            // interop representation, which is what the native constructor takes.
            var iwSchemaId = entryIdFactory.CreateTcIwEntryId(schema.Id).ToInterop();
            var repositoryIwEntryId = entryIdFactory.CreateTcIwEntryId(repository.EntryId).ToInterop();
            var currentUserIwEntryId = entryIdFactory.CreateTcIwEntryId(currentUserProvider.GetCurrentUser().UserId).ToInterop();

            // This one native instance is captured by all five delegates, so every call on this
            // wrapper goes to the same native object.
            var n = new NativeRepositoryServices(clientConnectorPtr, chunkStorePtr, entryStorePtr, currentUserIwEntryId, repositoryIwEntryId, iwSchemaId);

            _findRows = (key, isKeySearch, isCaseSensitive, isExactMatch, columnNumber) =>
            {
                // The fixed statement pins the string so its address cannot move during the native
                // call. A null key yields a null pointer, and the pointer is valid only inside
                // this block.
                fixed (char* pKey = key)
                {
                    var entries = n.FindRowDataEntries(
                        pKey,
                        isKeySearch,
                        isCaseSensitive,
                        isExactMatch,
                        (int)columnNumber
                    );
                    // Select is deferred, so the factory mapping runs only when the caller
                    // enumerates the results.
                    var results = entries.Select(i => entryIdFactory.CreateEntryId(i.FromInterop()));

                    return results;
                }
            };

            _findRowsAdvanced = (terms, onFoundRow, ct) =>
            {
                // The terms sequence is enumerated once here for the count and again for every
                // index through Skip(i).First(). For n terms that is roughly n²/2 element visits,
                // and the sequence must yield the same items on each pass.
                var count = terms.Count();
                var termSize = Marshal.SizeOf<TERM>();
                // The array starts zero-filled, so if an allocation throws partway through, the
                // finally block skips the slots that were never allocated.
                var termPtrs = new IntPtr[count];
                try
                {
                    for (var i = 0; i < count; i++)
                    {
                        termPtrs[i] = Marshal.AllocCoTaskMem(termSize);
                        var term = terms.Skip(i).First();
                        // Terms are passed as an array of pointers rather than as a linked chain,
                        // so pNext and pPrev stay zero. szBracket is left null and TermResult is
                        // left at 0.
                        var structure = new TERM
                        {
                            szColumn = term.Column,
                            szLinkingOperator = term.LinkingOperator,
                            szOperator = term.Operator,
                            szValue = term.Value,
                            pPrev = IntPtr.Zero,
                            pNext = IntPtr.Zero,
                        };
                        // Each string is copied into a fixed-size inline character buffer (512 for
                        // column and value, 32 for the operators). fDeleteOld is false because the
                        // block is freshly allocated.
                        Marshal.StructureToPtr(structure, termPtrs[i], false);
                    }

                    // The native search receives the cancellation token and reports each hit
                    // through the callback. The callback maps and forwards a hit only when
                    // onFoundRow was supplied.
                    var results = n.FindRowDataEntriesAdvanced(termPtrs, ct, i =>
                    {
                        if (onFoundRow != null)
                        {
                            var managedEntryId = entryIdFactory.CreateEntryId(i.FromInterop());
                            onFoundRow(managedEntryId);
                        }
                    });

                    return results
                        .Select(i => entryIdFactory.CreateEntryId(i.FromInterop()));
                }
                finally
                {
                    // Every allocated term block is freed once the native call returns or throws.
                    foreach (var t in termPtrs)
                    {
                        if (t != IntPtr.Zero)
                        {
                            Marshal.FreeCoTaskMem(t);
                        }
                    }
                }
            };

            _exportCsv = (output, delimiter, textQualif, genColHeadings, repositoryImportExportCallback) =>
            {
                // The three strings become BSTRs through ToBSTR, and the callback is wrapped in
                // the adapter. A null callback is accepted because the adapter null-checks each
                // forward.
                n.ExportCsv(ToBSTR(output), ToBSTR(delimiter), ToBSTR(textQualif), genColHeadings, new RepositoryImportExportCallback(repositoryImportExportCallback));
            };

            _importCsv = (output, delimiters, textQualif, genColHeadings, repositoryImportExportCallback) =>
            {
                n.ImportCsv(ToBSTR(output), ToBSTR(delimiters), ToBSTR(textQualif), genColHeadings, new RepositoryImportExportCallback(repositoryImportExportCallback));
            };

            _newRow = (v) =>
            {
                AddNewRow(v);
            };

            // Builds one element per schema property, in schema order. A property missing from the
            // dictionary still gets an element, left with a zero buffer and zero size.
            void AddNewRow(Dictionary<string, string> propertyValues)
            {
                var rowData = new List<IntPtr>();
                var pointers = new List<IntPtr>();

                try
                {
                    foreach (var property in schema.Properties)
                    {
                        var element = new REPOSITORY_ROW_DATA_ELEMENT();

                        // Each element block is recorded in pointers as soon as it is allocated,
                        // so the finally block frees it even if a later step throws.
                        var pElement = Marshal.AllocHGlobal(Marshal.SizeOf<REPOSITORY_ROW_DATA_ELEMENT>());
                        pointers.Add(pElement);

                        if (propertyValues.ContainsKey(property.Name))
                        {
                            var value = propertyValues[property.Name];

                            // The value is encoded as ASCII with no terminator, and dwSize is the
                            // byte count. For example, "abc" gives 3 bytes and dwSize 3; non-ASCII
                            // characters become '?'.
                            var bytes = System.Text.Encoding.ASCII.GetBytes(value);
                            var pBytes = Marshal.AllocHGlobal(bytes.Length);
                            pointers.Add(pBytes);

                            Marshal.Copy(bytes, 0, pBytes, bytes.Length);

                            element.pbBuffer = pBytes;
                            element.dwSize = bytes.Length;
                        }

                        Marshal.StructureToPtr(element, pElement, true);

                        rowData.Add(pElement);
                    }

                    // The array holds one pointer per schema property, in the same order as
                    // schema.Properties.
                    n.AddNewRow(rowData.ToArray());
                }
                finally
                {
                    // Both the element structs and the value buffers are freed after AddNewRow
                    // returns, so they stay valid only for the duration of that call.
                    foreach (var pointer in pointers)
                    {
                        Marshal.FreeHGlobal(pointer);
                    }
                }
            }
        }

        public IEnumerable<IEntryId> FindRows(string key, bool isKeySearch, bool isCaseSensitive, bool isExactMatch,
            uint columnNumber = 0)
        {
            return _findRows(key, isKeySearch, isCaseSensitive, isExactMatch, columnNumber);
        }

        /// <summary>
        /// Matches are returned as a sequence and can also be pushed one by one to onFoundRow
        /// during the search.
        /// </summary>
        public IEnumerable<IEntryId> FindRows(IEnumerable<IRepositorySearchTerm> terms, Action<IEntryId> onFoundRow = null, CancellationToken ct = default)
        {
            return _findRowsAdvanced(terms, onFoundRow, ct);
        }

        public void AddNew(Dictionary<string, string> values)
        {
            _newRow(values);
        }

        public void ExportCsv(string output, string delimiter, string textQualif, bool genColHeadings,
            IRepositoryImportExportCallback repositoryImportExportCallback)
        {
            _exportCsv(output, delimiter, textQualif, genColHeadings, repositoryImportExportCallback);
        }

        public void ImportCsv(string output, string delimiters, string textQualif, bool genColHeadings,
            IRepositoryImportExportCallback repositoryImportExportCallback)
        {
            _importCsv(output, delimiters, textQualif, genColHeadings, repositoryImportExportCallback);
        }

        /// <summary>
        /// StringToBSTR allocates a new BSTR, and the caller owns the returned pointer.
        /// </summary>
        internal static IntPtr ToBSTR(string t)
        {
            return Marshal.StringToBSTR(t);
        }
        /// <summary>
        /// The field order sets the sequential layout handed to native code, so fields must not be
        /// reordered. Each string occupies an inline buffer of SizeConst characters.
        /// </summary>
        internal struct TERM
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
            public string szColumn;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szOperator;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
            public string szValue;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szLinkingOperator;

            public IntPtr pNext;
            public IntPtr pPrev;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szBracket;

            public int TermResult;
        }
    }
}
