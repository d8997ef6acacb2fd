/*
 * Serves a whole recordset with no filtering or sorting: Query returns RecordsetRows when
 * conditions and order are null or empty, and throws InvalidOperationException if either has any
 * element.
 */
using MelvitoData;
using System;
using System.Collections.Generic;
using System.Linq;
using RALVANO.StrongTypes;

namespace DalraRa
{
    internal class SelectAllRecordsetRows : IQueryableDataRows
    {
        private readonly IRecordset rs;

        public SelectAllRecordsetRows(IRecordset rs)
        {
            this.rs = rs;
        }

        public IEnumerable<IDataRow> Query(IEnumerable<ColumnCondition> conditions, IEnumerable<OrderColumn> order)
        {
            if(conditions != null && conditions.Any())
                throw new InvalidOperationException();

            if(order != null && order.Any())
                throw new InvalidOperationException();

            return new RecordsetRows(rs);
        }
    }
}
