// Stand-in for the product server's event log query (part of the server stand-in, see
// ServerStandIn.cs): the log store's entries are put in an SQLite table with the columns the
// client's query conditions name, and the condition text the client sends is appended to the
// base query, as the server does with its own database. The log viewer's filter (types,
// categories, time range) is a query over the same table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IWTYPESLib;
using Microsoft.Data.Sqlite;

namespace IWCLTCPLib
{
    internal static class EventLogQuery
    {
        private const string CreateTable =
            "CREATE TABLE Events (RowNo INTEGER, EventID INTEGER, EventCategory INTEGER, EventDesc TEXT, EventSource TEXT, " +
            "EventTime TEXT, EventType INTEGER, ResultCode INTEGER, StepID INTEGER, TaskID INTEGER, TaskInstanceID INTEGER)";

        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private const string Insert =
            "INSERT INTO Events VALUES ($row, $id, $category, $desc, $source, $time, $type, $result, $step, $task, $instance)";

        /// <summary>
        /// The log entries of the event types (information, warning, error) and categories shown,
        /// within the time range when one is given.
        /// </summary>
        public static List<ServerStore.Entry> Filter(List<ServerStore.Entry> entries, bool[] types, Dictionary<ENTRYTYPE, bool> categories, DateTime? from, DateTime? to)
        {
            var shownTypes = Enumerable.Range(0, types.Length).Where(t => types[t]).ToList();
            var shownCategories = categories.Where(c => c.Value).Select(c => (int)c.Key).ToList();
            var where = new StringBuilder();
            where.Append(" AND EventType IN (" + string.Join(", ", shownTypes.Select(t => "$type" + t)) + ")");
            where.Append(" AND EventCategory IN (" + string.Join(", ", shownCategories.Select(c => "$category" + c)) + ")");
            var parameters = shownTypes.ToDictionary(t => "$type" + t, t => (object)t);
            foreach (var c in shownCategories)
                parameters["$category" + c] = c;
            if (from != null)
            {
                where.Append(" AND EventTime >= $from");
                parameters["$from"] = from.Value.ToString(TimeFormat);
            }
            if (to != null)
            {
                where.Append(" AND EventTime <= $to");
                parameters["$to"] = to.Value.ToString(TimeFormat);
            }
            return Run(entries, where.ToString(), parameters);
        }

        /// <summary>The log entries the condition matches (" AND (...)", or empty for all), in log order.</summary>
        public static List<ServerStore.Entry> Run(List<ServerStore.Entry> entries, string wherePart, Dictionary<string, object> parameters = null)
        {
            SQLitePCL.Batteries_V2.Init();
            using (var db = new SqliteConnection("Data Source=:memory:"))
            {
                db.Open();
                using (var create = db.CreateCommand())
                {
                    create.CommandText = CreateTable;
                    create.ExecuteNonQuery();
                }
                for (int i = 0; i < entries.Count; i++)
                {
                    var data = new ChunkData(entries[i].Data);
                    using (var insert = db.CreateCommand())
                    {
                        insert.CommandText = Insert;
                        insert.Parameters.AddWithValue("$row", i);
                        insert.Parameters.AddWithValue("$id", Number(data, "EVID"));
                        insert.Parameters.AddWithValue("$category", (int)entries[i].Id.etEntryType);
                        insert.Parameters.AddWithValue("$desc", Text(data, "TEXT"));
                        insert.Parameters.AddWithValue("$source", Text(data, "NAME"));
                        insert.Parameters.AddWithValue("$time", Time(data, "TIME"));
                        insert.Parameters.AddWithValue("$type", Number(data, "TYPE"));
                        insert.Parameters.AddWithValue("$result", Number(data, "HRST"));
                        insert.Parameters.AddWithValue("$step", Number(data, "STID"));
                        insert.Parameters.AddWithValue("$task", Number(data, "TKID"));
                        insert.Parameters.AddWithValue("$instance", Number(data, "TINS"));
                        insert.ExecuteNonQuery();
                    }
                }
                var matched = new List<ServerStore.Entry>();
                using (var select = db.CreateCommand())
                {
                    select.CommandText = "SELECT RowNo FROM Events WHERE 1 = 1" + wherePart + " ORDER BY RowNo";
                    foreach (var parameter in parameters ?? new Dictionary<string, object>())
                        select.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    using (var reader = select.ExecuteReader())
                        while (reader.Read())
                            matched.Add(entries[reader.GetInt32(0)]);
                }
                return matched;
            }
        }

        private static object Number(ChunkData data, string chunk)
        {
            var value = data.Get(chunk);
            return value == null || value.Length < 4 ? (object)DBNull.Value : BitConverter.ToInt32(value, 0);
        }

        private static object Text(ChunkData data, string chunk)
        {
            var value = data.Get(chunk);
            return value == null ? (object)DBNull.Value : Encoding.Default.GetString(value).TrimEnd('\0');
        }

        private static object Time(ChunkData data, string chunk)
        {
            var value = data.Get(chunk);
            return value == null || value.Length < 8 ? (object)DBNull.Value : DateTime.FromFileTimeUtc(BitConverter.ToInt64(value, 0)).ToString(TimeFormat);
        }
    }
}
