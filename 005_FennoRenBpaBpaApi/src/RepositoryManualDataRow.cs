/*
 * Holds the values of one manually entered repository row as a map from name to text, and writes
 * them through the native repository services. Reads and writes go straight to the map that was
 * passed in. Save builds a services wrapper for the row's parent, repository and schema, then
 * hands it the current map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using FennoRen.Bpa.BpaApi.NativeStructures;
using INativeStore = FennoRen.Bpa.BpaApi.INativeStore;
using IRepositoryManualDataRow = FennoRen.Bpa.BpaApi.IRepositoryManualDataRow;

namespace FennoRen.Bpa.BpaApi
{
    internal class RepositoryManualDataRow : IRepositoryManualDataRow
    {
        private readonly IRepositorySchema _schema;
        /// <summary>
        /// The caller's dictionary is kept by reference. Edits made through the indexer are visible
        /// to whoever created it, and that caller's own changes show up in the row.
        /// </summary>
        private readonly Dictionary<string, string> _values;
        private readonly IEntryId _parentId;
        private readonly IRepository _repository;
        private readonly Action _addNewRow;

        public RepositoryManualDataRow(IEntryId parentId, IRepository repository, IRepositorySchema schema, Dictionary<string, string> values, NativeRepositoryServicesManagedWrapperFactory nativeRepositoryServicesManagedWrapper)
        {
            _schema = schema;
            _values = values;
            _parentId = parentId;
            _repository = repository;
            // A new wrapper is created on every Save, so each call works on a fresh services
            // object with the values as they stand at that moment.
            _addNewRow = () =>
            {
                var repositoryServices = nativeRepositoryServicesManagedWrapper(parentId, repository, schema);
                repositoryServices.AddNew(_values);
            };
        }

        public void Save()
        {
            _addNewRow();
        }

        public IList<string> Keys => _values.Select(v => v.Key).ToList();

        public string this[string key]
        {
            // Reading a name that is not in the map throws KeyNotFoundException. Setting one adds
            // it, even if the schema has no such property.
            get => _values[key];
            set => _values[key] = value;
        }

        public IRepositorySchema Schema => _schema;

        private void PrepareRowData(Action<List<IntPtr>> saveNewRow)
        {
            var res = new List<IntPtr>();
            var toCleanup = new List<IntPtr>();
            try
            {
                foreach (var property in _schema.Properties)
                {
                    var newElement = new REPOSITORY_ROW_DATA_ELEMENT();
                    var pBufferPointer = Marshal.AllocHGlobal(Marshal.SizeOf<REPOSITORY_ROW_DATA_ELEMENT>());
                    toCleanup.Add(pBufferPointer);

                    if (_values.ContainsKey(property.Name))
                    {
                        var value = _values[property.Name];
                        var binaryValue = Encoding.ASCII.GetBytes(value);
                        var pStringBufferPointer = Marshal.AllocHGlobal(binaryValue.Length);
                        toCleanup.Add(pStringBufferPointer);
                        Marshal.Copy(binaryValue, 0, pStringBufferPointer, binaryValue.Length);

                        newElement.pbBuffer = pStringBufferPointer;
                        newElement.dwSize = binaryValue.Length;
                    }

                    Marshal.StructureToPtr(newElement, pBufferPointer, true);
                    res.Add(pBufferPointer);
                }

                saveNewRow(res);
            }
            finally
            {
                foreach (var item in toCleanup)
                {
                    Marshal.FreeHGlobal(item);
                }
            }
        }
    }
}
