/*
 * Exposes one RecordsetDataTable as a data source: GetTable returns it only for a null id and
 * throws ArgumentOutOfRangeException for any other id.
 */
using MelvitoData;
using System;
using RALVANO.StrongTypes;

namespace DalraRa
{
    public class RecordsetDataSource : IDataSource
    {
        private readonly RecordsetDataTable table;

        public RecordsetDataSource(RecordsetDataTable table)
        {
            this.table = table;
        }

        public IDataTable GetTable(string id)
        {
            if(id != null)
                throw new ArgumentOutOfRangeException(nameof(id), "recordsets with non-null id are not supported");

            return this.table;
        }
    }
}
