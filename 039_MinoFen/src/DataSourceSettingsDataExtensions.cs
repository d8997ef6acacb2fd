/*
 * Finds a column's settings inside a data source's settings by going from the source to a table
 * matched by id, then to a column matched by name. It returns null at any missing step instead of
 * throwing. The recordset lookup reuses the table lookup with a null table id.
 */
using System.Linq;
using MelvitoData;

namespace MinoFen
{
    public static class DataSourceSettingsDataExtensions
    {
        public static DataColumnSettingsData TryGetTableColumnSettingsData(this DataSourceSettingsData ds, string tableId, string columnName)
        {
            if (ds == null)
            {
                return null;
            }
            if (ds.Tables == null)
            {
                return null;
            }
            // Only the first table with a matching id is used; later duplicates are ignored.
            var table = ds.Tables.FirstOrDefault(e2 => e2.Id == tableId);
            if (table == null)
            {
                return null;
            }
            if (table.Columns == null)
            {
                return null;
            }
            var result = table.Columns.FirstOrDefault(e2 => e2.Name == columnName);
            return result;
        }

        public static DataColumnSettingsData TryGetRecordsetColumnSettingsData(this DataSourceSettingsData ds, string columnName)
        {
            // A null table id selects the first table whose Id compares equal to null.
            return TryGetTableColumnSettingsData(ds, null, columnName);
        }
    }
}
