/*
 * Names the SQLite storage types that SqliteRecordset casts sort columns to, and turns each one
 * into its SQL keyword; any value without its own case, including Text, yields TEXT.
 */
using System.Runtime.CompilerServices;

namespace ZennoRen
{
    public enum SqliteDataType
    {
        Integer,
        Numeric,
        Real,
        Text,
        Blob,
    }

    public static class SqliteDataTypeExtensions
    {
        // We can use a big switch statement here because the values 
        // are hard coded by specification.
        // https://www.sqlite.org/datatype3.html#storage_classes_and_datatypes

        public static string ToSqliteString(this SqliteDataType dataType)
        {
            // The result goes unquoted into a CAST expression, so only these fixed keywords are
            // returned.
            switch (dataType) 
            {
                case SqliteDataType.Blob:
                    return "BLOB";

                case SqliteDataType.Integer:
                    return "INTEGER";

                case SqliteDataType.Numeric:
                    return "NUMERIC";

                case SqliteDataType.Real:
                    return "REAL";

                default:
                    return "TEXT";
            }
        }
    }
}
