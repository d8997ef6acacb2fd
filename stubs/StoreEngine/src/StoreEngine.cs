// STAND-IN: replaces the product's native store engine (outside code, not in the repository).
// The store settings live where the product keeps them, as values of the product's registry key
// HKLM\SOFTWARE\Allador Software\TaskCentre (StoreType "SQL"/"INT", InternalStorePath, SQL*,
// resilience values), which MeltaTor.Shared's StoreHelper reads back. Everything else is on disk
// under one folder (StoreEngine.Home = $TC_STANDIN_STATE/store, else ~/.tc-standins/store):
//   sqlservers.txt     the SQL Server instances this machine can reach, with the logins they accept
//   sql/<server>/<db>/ the SQL stores (with data and log files at their file locations)
//   servers/<name>/    stores of other servers (resilience masters that a slave can resync from)
// An internal store is a folder at its location. A store holds three store files (config, log,
// repository) and store.info (version and administrator). Failures are COMExceptions carrying the
// engine's HRESULTs, as the real engine reports them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace StoreEngineStandIn
{
    public enum EngineStoreMode
    {
        None,
        Internal,
        SQL
    }

    public enum EngineAuthMode
    {
        Windows,
        SQL
    }

    /// <summary>The store configuration the engine keeps for this server.</summary>
    public class StoreConfiguration
    {
        public EngineStoreMode Mode { get; set; }
        public string InternalLocation { get; set; } = "";
        public string SqlServer { get; set; } = "";
        public string SqlDatabase { get; set; } = "";
        public EngineAuthMode SqlAuthentication { get; set; }
        public string SqlLogin { get; set; } = "";
        public string SqlPassword { get; set; } = "";
        public string SqlDataLocation { get; set; } = "";
        public string SqlLogLocation { get; set; } = "";
        public bool ResiliencePair { get; set; }
        public bool Slave { get; set; }
        public string MasterServer { get; set; } = "";
        public string AdministratorLogin { get; set; } = "";

        public StoreConfiguration Clone()
        {
            return (StoreConfiguration)MemberwiseClone();
        }
    }

    public static class StoreEngine
    {
        public const int E_INSUFFICIENT_PERMISSION = unchecked((int)0x80041601);
        public const int E_SQL_CONNECTION = unchecked((int)0x80041602);
        public const int E_WINDOWS_AUTHENTICATION = unchecked((int)0x80041605);
        public const int E_STORE_NOT_EMPTY = unchecked((int)0x8004160B);
        public const int E_SQL_AUTHENTICATION = unchecked((int)0x80041616);
        public const int E_ACCESS_DENIED = unchecked((int)0x80070005);
        public const int E_SERVER_UNAVAILABLE = unchecked((int)0x800706BA);

        public const int StoreVersion = 2;

        private static readonly string[] StoreFiles = { "config.store", "log.store", "repository.store" };
        private const string StoreInfoFile = "store.info";

        private static Action<int, int, int> _progressCallback;

        /// <summary>Folder holding the engine's state: $TC_STANDIN_STATE/store, else ~/.tc-standins/store.</summary>
        public static string Home
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("TC_STANDIN_STATE");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tc-standins");
                }
                string home = Path.Combine(root, "store");
                Directory.CreateDirectory(home);
                return home;
            }
        }

        public static string DefaultInternalLocation => Path.Combine(Home, "InternalStore");

        /// <summary>Receives (label, total, stage) while stores are copied: label 0 config, 1 log, 2 repository.</summary>
        public static void RegisterProgress(Action<int, int, int> progressCallback)
        {
            _progressCallback = progressCallback;
        }

        #region configuration

        public const string ProductKey = @"SOFTWARE\Allador Software\TaskCentre";

        public static StoreConfiguration ReadConfiguration()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductKey))
            {
                string Get(string name) => key == null ? "" : Convert.ToString(key.GetValue(name, ""));
                string type = Get("StoreType");
                return new StoreConfiguration
                {
                    Mode = string.Equals(type, "SQL", StringComparison.OrdinalIgnoreCase) ? EngineStoreMode.SQL
                        : string.Equals(type, "INT", StringComparison.OrdinalIgnoreCase) ? EngineStoreMode.Internal
                        : EngineStoreMode.None,
                    InternalLocation = Get("InternalStorePath"),
                    SqlServer = Get("SQLServer"),
                    SqlDatabase = Get("SQLDatabase"),
                    SqlAuthentication = Get("SQLAuthentication") == "SQL" ? EngineAuthMode.SQL : EngineAuthMode.Windows,
                    SqlLogin = Get("SQLLogin"),
                    SqlPassword = Get("SQLPassword"),
                    SqlDataLocation = Get("SQLDataLocation"),
                    SqlLogLocation = Get("SQLLogLocation"),
                    ResiliencePair = Get("ResilienceMode") == "ResiliencePair",
                    Slave = Get("ServerType") == "Slave",
                    MasterServer = Get("MasterServer"),
                    AdministratorLogin = Get("AdministratorLogin")
                };
            }
        }

        public static void WriteConfiguration(StoreConfiguration c)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                key.SetValue("StoreType", c.Mode == EngineStoreMode.SQL ? "SQL" : c.Mode == EngineStoreMode.Internal ? "INT" : "");
                key.SetValue("InternalStorePath", c.InternalLocation ?? "");
                key.SetValue("SQLServer", c.SqlServer ?? "");
                key.SetValue("SQLDatabase", c.SqlDatabase ?? "");
                key.SetValue("SQLAuthentication", c.SqlAuthentication.ToString());
                key.SetValue("SQLLogin", c.SqlLogin ?? "");
                key.SetValue("SQLPassword", c.SqlPassword ?? "");
                key.SetValue("SQLDataLocation", c.SqlDataLocation ?? "");
                key.SetValue("SQLLogLocation", c.SqlLogLocation ?? "");
                key.SetValue("ResilienceMode", c.ResiliencePair ? "ResiliencePair" : "Standalone");
                key.SetValue("ServerType", c.Slave ? "Slave" : "Master");
                key.SetValue("MasterServer", c.MasterServer ?? "");
                key.SetValue("AdministratorLogin", c.AdministratorLogin ?? "");
            }
        }

        private static Dictionary<string, string> ReadIni(string path)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(path))
            {
                return values;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("#"))
                {
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
                }
            }
            return values;
        }

        #endregion

        #region SQL servers

        /// <summary>
        /// One reachable instance: which Windows access the current account has (none, connect or
        /// create) and the SQL logins it accepts, each with its password and access.
        /// </summary>
        private class SqlServerEntry
        {
            public string Name;
            public string WindowsAccess = "none";
            public readonly Dictionary<string, KeyValuePair<string, string>> Logins =
                new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase);
        }

        private static string SqlServersPath => Path.Combine(Home, "sqlservers.txt");

        /// <summary>
        /// Lines of the form <c>SERVER\INSTANCE;windows=create;sa:secret:create;app:pw:connect</c>.
        /// </summary>
        private static List<SqlServerEntry> ReadSqlServers()
        {
            var servers = new List<SqlServerEntry>();
            if (!File.Exists(SqlServersPath))
            {
                return servers;
            }
            foreach (string raw in File.ReadAllLines(SqlServersPath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split(';');
                var entry = new SqlServerEntry { Name = parts[0].Trim() };
                foreach (string part in parts.Skip(1))
                {
                    if (part.StartsWith("windows=", StringComparison.OrdinalIgnoreCase))
                    {
                        entry.WindowsAccess = part.Substring("windows=".Length).Trim().ToLowerInvariant();
                        continue;
                    }
                    string[] login = part.Split(':');
                    if (login.Length == 3)
                    {
                        entry.Logins[login[0]] = new KeyValuePair<string, string>(login[1], login[2].ToLowerInvariant());
                    }
                }
                servers.Add(entry);
            }
            return servers;
        }

        /// <summary>
        /// Only the instances listed in sqlservers.txt are returned. No SQL Server Browser or other
        /// network lookup is made, unlike an enumeration of real SQL Server instances.
        /// </summary>
        public static string[] EnumerateSqlInstances()
        {
            return ReadSqlServers().Select(s => s.Name).ToArray();
        }

        /// <summary>Checks the connection details; returns true when the account may also create databases.</summary>
        public static bool Connect(string server, EngineAuthMode authentication, string login, string password)
        {
            // No connection to SQL Server is opened. The instance and its logins are only looked
            // up in sqlservers.txt, so a listed name succeeds even where no such server runs.
            SqlServerEntry entry = ReadSqlServers().FirstOrDefault(s => string.Equals(s.Name, server, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                throw new COMException($"SQL Server '{server}' does not exist or access denied.", E_SQL_CONNECTION);
            }

            // With Windows authentication the login and password are ignored and the access listed
            // for the instance decides. SQL Server would check the calling Windows account
            // instead.
            if (authentication == EngineAuthMode.Windows)
            {
                if (entry.WindowsAccess != "connect" && entry.WindowsAccess != "create")
                {
                    throw new COMException($"The Windows account has no access to '{server}'.", E_WINDOWS_AUTHENTICATION);
                }
                return entry.WindowsAccess == "create";
            }

            if (!entry.Logins.TryGetValue(login ?? "", out var account) || account.Key != (password ?? ""))
            {
                throw new COMException($"Login failed for user '{login}'.", E_SQL_AUTHENTICATION);
            }
            return account.Value == "create";
        }

        #endregion

        #region stores

        private static string Sanitize(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name ?? "")
            {
                sb.Append(Path.GetInvalidFileNameChars().Contains(c) || c == '\\' || c == '/' ? '_' : c);
            }
            return sb.ToString();
        }

        /// <summary>Folder that holds the content of the store the configuration describes; null when none.</summary>
        public static string StoreFolder(StoreConfiguration c)
        {
            switch (c.Mode)
            {
                case EngineStoreMode.Internal:
                    return string.IsNullOrEmpty(c.InternalLocation) ? null : c.InternalLocation;
                case EngineStoreMode.SQL:
                    if (string.IsNullOrEmpty(c.SqlServer) || string.IsNullOrEmpty(c.SqlDatabase))
                    {
                        return null;
                    }
                    return Path.Combine(Home, "sql", Sanitize(c.SqlServer), Sanitize(c.SqlDatabase));
                default:
                    return null;
            }
        }

        public static bool StoreExists(StoreConfiguration c)
        {
            string folder = StoreFolder(c);
            return folder != null && File.Exists(Path.Combine(folder, StoreInfoFile));
        }

        /// <summary>Connects (SQL) and makes sure the store can be created there; returns the folder.</summary>
        private static string PrepareStore(StoreConfiguration c)
        {
            if (c.Mode == EngineStoreMode.SQL)
            {
                bool canCreate = Connect(c.SqlServer, c.SqlAuthentication, c.SqlLogin, c.SqlPassword);
                if (!StoreExists(c) && !canCreate)
                {
                    throw new COMException("The account may not create the store database.", E_INSUFFICIENT_PERMISSION);
                }
            }
            string folder = StoreFolder(c);
            if (folder == null)
            {
                throw new COMException("The store location is not set.", E_SQL_CONNECTION);
            }
            Directory.CreateDirectory(folder);
            if (c.Mode == EngineStoreMode.SQL)
            {
                string serverFolder = Path.Combine(Home, "sql", Sanitize(c.SqlServer), "DATA");
                string data = string.IsNullOrEmpty(c.SqlDataLocation) ? serverFolder : c.SqlDataLocation;
                string log = string.IsNullOrEmpty(c.SqlLogLocation) ? serverFolder : c.SqlLogLocation;
                Directory.CreateDirectory(data);
                Directory.CreateDirectory(log);
                string dataFile = Path.Combine(data, c.SqlDatabase + ".mdf");
                string logFile = Path.Combine(log, c.SqlDatabase + "_log.ldf");
                // Both files are written empty, and a file that already exists is kept and reused.
                // SQL Server's CREATE DATABASE writes real data and log files and fails when a
                // file of that name already exists.
                if (!File.Exists(dataFile)) File.WriteAllText(dataFile, "");
                if (!File.Exists(logFile)) File.WriteAllText(logFile, "");
                File.WriteAllLines(Path.Combine(folder, "files.txt"), new[] { dataFile, logFile });
            }
            return folder;
        }

        private static string Hash(string password)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
            }
        }

        /// <summary>
        /// Creates the store when it is missing (with the administrator given) or upgrades it to the
        /// engine's version. With <paramref name="overwriteExisting"/> the existing content is dropped first.
        /// </summary>
        public static void SetupStore(StoreConfiguration c, string administratorLogin, string administratorPassword, bool overwriteExisting)
        {
            string folder = PrepareStore(c);
            string info = Path.Combine(folder, StoreInfoFile);
            if (overwriteExisting && File.Exists(info))
            {
                File.Delete(info);
                foreach (string f in StoreFiles)
                {
                    File.Delete(Path.Combine(folder, f));
                }
            }

            if (!File.Exists(info))
            {
                if (string.IsNullOrEmpty(administratorLogin))
                {
                    throw new COMException("No administrator for the new store.", E_ACCESS_DENIED);
                }
                foreach (string f in StoreFiles)
                {
                    File.WriteAllText(Path.Combine(folder, f), "");
                }
                File.WriteAllLines(info, new[]
                {
                    "Version=" + StoreVersion,
                    "AdministratorLogin=" + administratorLogin,
                    "AdministratorPassword=" + Hash(administratorPassword)
                });
                return;
            }

            var values = ReadIni(info);
            values["Version"] = StoreVersion.ToString();
            File.WriteAllLines(info, values.Select(kv => kv.Key + "=" + kv.Value));
        }

        /// <summary>
        /// Copies the three stores from <paramref name="source"/> to <paramref name="target"/>,
        /// reporting a label (0 config, 1 log, 2 repository) and progress for each. The target must
        /// not hold a store already.
        /// </summary>
        public static void Migrate(StoreConfiguration source, StoreConfiguration target)
        {
            if (!StoreExists(source))
            {
                throw new COMException("The source store does not exist.", E_SQL_CONNECTION);
            }
            if (StoreExists(target))
            {
                throw new COMException("The target store is not empty.", E_STORE_NOT_EMPTY);
            }
            string from = StoreFolder(source);
            string to = PrepareStore(target);
            CopyStore(from, to);
        }

        private static void CopyStore(string from, string to)
        {
            for (int i = 0; i < StoreFiles.Length; i++)
            {
                _progressCallback?.Invoke(i, i * 100 / StoreFiles.Length, 0);
                string src = Path.Combine(from, StoreFiles[i]);
                File.WriteAllText(Path.Combine(to, StoreFiles[i]), File.Exists(src) ? File.ReadAllText(src) : "");
                _progressCallback?.Invoke(i, (i + 1) * 100 / StoreFiles.Length, 100);
            }
            File.Copy(Path.Combine(from, StoreInfoFile), Path.Combine(to, StoreInfoFile), true);
        }

        /// <summary>Folder of the store kept by another server (a resilience master).</summary>
        public static string ServerStoreFolder(string serverName)
        {
            return Path.Combine(Home, "servers", Sanitize(serverName));
        }

        /// <summary>
        /// Replaces the local store content with the master's after checking the master's
        /// administrator credentials.
        /// </summary>
        public static void Resync(StoreConfiguration local, string masterServer, string login, string password)
        {
            // Another server is only a folder under Home/servers here, and no network call is
            // made. A missing folder still fails with the Windows HRESULT for an RPC server that
            // cannot be reached.
            string master = ServerStoreFolder(masterServer);
            if (string.IsNullOrEmpty(masterServer) || !File.Exists(Path.Combine(master, StoreInfoFile)))
            {
                throw new COMException($"The server '{masterServer}' is not available.", E_SERVER_UNAVAILABLE);
            }
            var info = ReadIni(Path.Combine(master, StoreInfoFile));
            info.TryGetValue("AdministratorLogin", out var adminLogin);
            info.TryGetValue("AdministratorPassword", out var adminHash);
            if (!string.Equals(adminLogin, login, StringComparison.OrdinalIgnoreCase) || adminHash != Hash(password))
            {
                throw new COMException("Logon failure: unknown user name or bad password.", E_ACCESS_DENIED);
            }
            string to = PrepareStore(local);
            CopyStore(master, to);
        }

        #endregion
    }
}
