// SOAP server stand-in for the applications platform (see Program.cs): the platform's data.
// Object definitions and initial records come from a definition file; records are kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RollbaseServer
{
    /// <summary>A field definition: name, data type, control class, flags and select list items.</summary>
    public class FieldDef
    {
        public string Name;
        public string DataName;
        public string UiClass;
        public bool IsRequired;
        public bool IsReadOnly;
        public bool IsId;
        /// <summary>Select list items: id, code, display name.</summary>
        public readonly List<Tuple<long, string, string>> Items = new List<Tuple<long, string, string>>();

        public bool IsSelectList { get { return DataName == "FieldLong" && (UiClass == "SelectList" || UiClass == "DependentList"); } }
        public bool IsFile { get { return DataName == "FieldFile"; } }
    }

    public class ObjectDef
    {
        public string Name;
        public string Xml;
        public readonly List<FieldDef> Fields = new List<FieldDef>();

        public FieldDef Field(string name)
        {
            return Fields.FirstOrDefault(f => f.Name == name);
        }
    }

    public class Record
    {
        public long Id;
        public ObjectDef Def;
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    }

    /// <summary>Thrown for a request the platform refuses; the service turns it into a SOAP fault with the message.</summary>
    public class PlatformException : Exception
    {
        public PlatformException(string message) : base(message) { }
    }

    public class Platform
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ObjectDef> _defs = new Dictionary<string, ObjectDef>();
        private readonly SortedDictionary<long, Record> _records = new SortedDictionary<long, Record>();
        private readonly Dictionary<string, DateTime> _sessions = new Dictionary<string, DateTime>();
        private long _nextId = 1000;

        /// <summary>How long a session stays valid after login.</summary>
        public TimeSpan SessionLifetime = TimeSpan.FromMinutes(30);

        /// <summary>Number of logins so far (each gives a new session).</summary>
        public int LoginCount { get; private set; }

        public Platform(XmlDocument definition)
        {
            foreach (XmlElement user in definition.SelectNodes("/Platform/User"))
                _users[user.GetAttribute("Name")] = user.GetAttribute("Password");
            foreach (XmlElement defNode in definition.SelectNodes("/Platform/DataObjectDef"))
            {
                ObjectDef def = new ObjectDef { Name = defNode.GetAttribute("objDefName"), Xml = defNode.OuterXml };
                foreach (XmlElement f in defNode.SelectNodes("DataFieldDefs/DataFieldDef"))
                {
                    FieldDef field = new FieldDef
                    {
                        Name = f.GetAttribute("fieldName"),
                        DataName = f.GetAttribute("dataName"),
                        UiClass = f.GetAttribute("uiClass"),
                        IsRequired = f.GetAttribute("isRequired") == "true",
                        IsReadOnly = f.GetAttribute("isReadOnly") == "true",
                        IsId = f.SelectSingleNode("columnName") != null && f.SelectSingleNode("columnName").InnerText == "OBJ_ID",
                    };
                    foreach (XmlElement item in f.SelectNodes("SelectListItem"))
                        field.Items.Add(Tuple.Create(long.Parse(item.GetAttribute("id")), item.GetAttribute("code"), item.GetAttribute("name")));
                    def.Fields.Add(field);
                }
                _defs[def.Name] = def;
            }
            foreach (XmlElement r in definition.SelectNodes("/Platform/Record"))
            {
                Record record = new Record { Def = Def(r.GetAttribute("objDefName")) };
                record.Id = r.HasAttribute("id") ? long.Parse(r.GetAttribute("id")) : NextId();
                foreach (XmlElement v in r.SelectNodes("Field"))
                    record.Values[v.GetAttribute("name")] = v.InnerText;
                foreach (XmlElement file in r.SelectNodes("File"))
                {
                    record.Values[file.GetAttribute("name")] = file.GetAttribute("fileName");
                    record.Files[file.GetAttribute("name")] = System.Convert.FromBase64String(file.InnerText);
                }
                _records[record.Id] = record;
                _nextId = Math.Max(_nextId, record.Id + 1);
            }
        }

        private long NextId() { return _nextId++; }

        public ObjectDef Def(string name)
        {
            ObjectDef def;
            if (name == null || !_defs.TryGetValue(name, out def))
                throw new PlatformException("Object definition '" + name + "' not found");
            return def;
        }

        public string Login(string user, string password)
        {
            lock (_lock)
            {
                string expected;
                if (user == null || !_users.TryGetValue(user, out expected) || expected != password)
                    throw new PlatformException("Invalid login credentials");
                string session = Guid.NewGuid().ToString("N");
                _sessions[session] = DateTime.UtcNow + SessionLifetime;
                LoginCount++;
                return session;
            }
        }

        /// <summary>Ends every session at once (their next use is refused as expired).</summary>
        public void ExpireSessions()
        {
            lock (_lock)
            {
                foreach (string key in _sessions.Keys.ToList())
                    _sessions[key] = DateTime.MinValue;
            }
        }

        public void CheckSession(string sessionId)
        {
            lock (_lock)
            {
                DateTime expiry;
                if (sessionId == null || !_sessions.TryGetValue(sessionId, out expiry) || expiry < DateTime.UtcNow)
                    throw new PlatformException("Session " + sessionId + " is expired or invalid");
            }
        }

        public string[] ObjectDefNames()
        {
            return _defs.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray();
        }

        public IList<Record> Records(string objDefName)
        {
            lock (_lock)
                return _records.Values.Where(r => r.Def.Name == objDefName).ToList();
        }

        public Record Get(long id)
        {
            lock (_lock)
            {
                Record record;
                if (!_records.TryGetValue(id, out record))
                    throw new PlatformException("Record with id " + id + " not found");
                return record;
            }
        }

        public Record Get(string objDefName, string uid)
        {
            long id;
            if (!long.TryParse(uid, out id))
                throw new PlatformException("Invalid record id '" + uid + "'");
            Record record = Get(id);
            if (record.Def.Name != objDefName)
                throw new PlatformException("Record with id " + id + " is not a " + objDefName);
            return record;
        }

        /// <summary>Checks and converts the given field values (select lists by id or, with useIds false, by code).</summary>
        private Dictionary<string, string> ConvertValues(ObjectDef def, IEnumerable<KeyValuePair<string, string>> fields, bool useIds)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in fields)
            {
                FieldDef field = def.Field(pair.Key);
                if (field == null)
                    throw new PlatformException("Field '" + pair.Key + "' does not exist in " + def.Name);
                if (field.IsId || field.IsReadOnly)
                    throw new PlatformException("Field '" + pair.Key + "' is read-only");
                string value = pair.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    if (field.IsSelectList)
                    {
                        Tuple<long, string, string> item = field.Items.FirstOrDefault(i => useIds ? i.Item1.ToString() == value : i.Item2 == value);
                        if (item == null)
                            throw new PlatformException("Invalid value '" + value + "' for field '" + field.Name + "'");
                        value = item.Item1.ToString();
                    }
                    else if (field.DataName == "FieldLong" || field.DataName == "FieldInt")
                    {
                        long number;
                        if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                            throw new PlatformException("Invalid number '" + value + "' for field '" + field.Name + "'");
                    }
                    else if (field.DataName == "FieldDecimal" || field.DataName == "FieldDouble" || field.DataName == "FieldMoney")
                    {
                        decimal number;
                        if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                            throw new PlatformException("Invalid number '" + value + "' for field '" + field.Name + "'");
                    }
                }
                values[field.Name] = value;
            }
            return values;
        }

        public long Create(string objDefName, IEnumerable<KeyValuePair<string, string>> fields, bool useIds)
        {
            lock (_lock)
            {
                ObjectDef def = Def(objDefName);
                Dictionary<string, string> values = ConvertValues(def, fields, useIds);
                foreach (FieldDef required in def.Fields.Where(f => f.IsRequired && !f.IsId))
                {
                    string value;
                    if (!values.TryGetValue(required.Name, out value) || string.IsNullOrEmpty(value))
                        throw new PlatformException("Required field '" + required.Name + "' is missing");
                }
                Record record = new Record { Id = NextId(), Def = def };
                foreach (KeyValuePair<string, string> pair in values)
                    record.Values[pair.Key] = pair.Value;
                _records[record.Id] = record;
                return record.Id;
            }
        }

        public void Update(Record record, IEnumerable<KeyValuePair<string, string>> fields, bool useIds)
        {
            lock (_lock)
            {
                Dictionary<string, string> values = ConvertValues(record.Def, fields, useIds);
                foreach (KeyValuePair<string, string> pair in values)
                {
                    if (record.Def.Field(pair.Key).IsRequired && string.IsNullOrEmpty(pair.Value))
                        throw new PlatformException("Required field '" + pair.Key + "' cannot be empty");
                }
                foreach (KeyValuePair<string, string> pair in values)
                    record.Values[pair.Key] = pair.Value;
            }
        }

        public void Delete(long id)
        {
            lock (_lock)
            {
                if (!_records.Remove(id))
                    throw new PlatformException("Record with id " + id + " not found");
            }
        }

        /// <summary>The record's values; select lists as the item id (useIds) or the item code.</summary>
        public List<KeyValuePair<string, string>> Values(Record record, bool useIds)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            foreach (FieldDef field in record.Def.Fields)
            {
                string value;
                if (field.IsId)
                    value = record.Id.ToString();
                else if (!record.Values.TryGetValue(field.Name, out value))
                    value = null;
                else if (field.IsSelectList && !useIds && !string.IsNullOrEmpty(value))
                    value = field.Items.First(i => i.Item1.ToString() == value).Item2;
                result.Add(new KeyValuePair<string, string>(field.Name, value));
            }
            return result;
        }

        public long IdByCode(string objDefName, string fieldName, string code)
        {
            FieldDef field = Def(objDefName).Field(fieldName);
            if (field == null)
                throw new PlatformException("Field '" + fieldName + "' does not exist in " + objDefName);
            Tuple<long, string, string> item = field.Items.FirstOrDefault(i => i.Item2 == code);
            if (item == null)
                throw new PlatformException("No item with code '" + code + "' in field '" + fieldName + "'");
            return item.Item1;
        }

        /// <summary>
        /// Only SELECT id from a single object, with conditions joined by AND, gets through. OR,
        /// parentheses, ORDER BY, other columns or joins end in an unsupported query or condition
        /// PlatformException, although SQL accepts them.
        /// </summary>
        private static readonly Regex SelectPattern = new Regex(@"^\s*SELECT\s+id\s+FROM\s+(\S+)\s*(?:WHERE\s+(.*))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex ConditionPattern = new Regex(
            @"^\s*(?:CAST\(\s*(?<field>\w+)\s+AS\s+\w+\s*\)|(?<field>\w+))\s*(?:(?<null>IS\s+NOT\s+NULL|IS\s+NULL)|(?<op><=|>=|<>|=|<|>|LIKE)\s*'(?<value>(?:[^'\\]|''|\\\\)*)'(?:\s*COLLATE\s+\S+)?)\s*(?:AND\s+|$)",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Runs "SELECT id FROM &lt;object&gt; [WHERE &lt;field&gt; &lt;op&gt; '&lt;value&gt;' [AND ...]]"
        /// (operators = &lt; &gt; &lt;= &gt;= &lt;&gt; LIKE, IS [NOT] NULL, CAST(...), COLLATE ...).
        /// </summary>
        public string[] SelectIds(string query, int maxRows)
        {
            Match select = SelectPattern.Match(query ?? "");
            if (!select.Success)
                throw new PlatformException("Unsupported query: " + query);
            ObjectDef def = Def(select.Groups[1].Value);
            List<Func<Record, bool>> conditions = new List<Func<Record, bool>>();
            string rest = select.Groups[2].Success ? select.Groups[2].Value : "";
            while (rest.Trim().Length > 0)
            {
                Match condition = ConditionPattern.Match(rest);
                if (!condition.Success)
                    throw new PlatformException("Unsupported condition: " + rest);
                conditions.Add(Condition(def, condition));
                rest = rest.Substring(condition.Length);
            }
            // Matching rows come in ascending id order because _records is a SortedDictionary,
            // whereas SQL without ORDER BY promises no order.
            return Records(def.Name).Where(r => conditions.All(c => c(r))).Take(Math.Max(0, maxRows)).Select(r => r.Id.ToString()).ToArray();
        }

        private Func<Record, bool> Condition(ObjectDef def, Match condition)
        {
            // The type named in CAST is not used, so a cast field is read and compared exactly
            // like one without CAST.
            string fieldName = condition.Groups["field"].Value;
            FieldDef field = def.Field(fieldName);
            if (field == null)
                throw new PlatformException("Field '" + fieldName + "' does not exist in " + def.Name);
            Func<Record, string> read = r => field.IsId ? r.Id.ToString() : (r.Values.ContainsKey(fieldName) ? r.Values[fieldName] : null);
            if (condition.Groups["null"].Success)
            {
                bool notNull = condition.Groups["null"].Value.ToUpperInvariant().Contains("NOT");
                // An empty string counts as NULL here: IS NULL matches an empty value and IS NOT
                // NULL skips it. This is unlike SQL, where an empty string is not NULL.
                return r => string.IsNullOrEmpty(read(r)) != notNull;
            }
            string op = condition.Groups["op"].Value.ToUpperInvariant();
            string value = condition.Groups["value"].Value.Replace("''", "'").Replace(@"\\", @"\");
            if (op == "LIKE")
            {
                // LIKE always ignores case, whatever a COLLATE clause names.
                Regex like = new Regex("^" + Regex.Escape(value).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return r => read(r) != null && like.IsMatch(read(r));
            }
            return r =>
            {
                string actual = read(r);
                if (actual == null)
                    return false;
                int compare;
                decimal a, b;
                // The comparison is numeric whenever both the stored value and the literal parse
                // as decimals, whatever the field's type, and is otherwise ordinal ignoring case.
                // So on a text field '10' > '9' holds here, where SQL compares text by characters
                // and finds '10' less than '9'. A COLLATE clause is matched but never applied.
                if (decimal.TryParse(actual, NumberStyles.Number, CultureInfo.InvariantCulture, out a) && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out b))
                    compare = a.CompareTo(b);
                else
                    compare = string.Compare(actual, value, StringComparison.OrdinalIgnoreCase);
                switch (op)
                {
                    case "=": return compare == 0;
                    case "<>": return compare != 0;
                    case "<": return compare < 0;
                    case ">": return compare > 0;
                    case "<=": return compare <= 0;
                    default: return compare >= 0;
                }
            };
        }
    }
}
