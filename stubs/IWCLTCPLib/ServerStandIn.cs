// Stand-in for the product server's own objects behind a TCAPI session (the server is a host
// program that is not here): the client connector (extended object 0x3D00 of a session) and the
// config, log and repository stores (IWTYPESLib.IStoreMain), held in memory for the life of the
// process. The objects are handed out the way COM hands out interfaces: ComObject wraps them so
// that a cast to any interface whose members the object has succeeds (as QueryInterface does
// for a redeclared interface with the same members), and calls are passed on by member name.
// Users and passwords come from the server definition file (see IWCLTCPLib.cs), and its folders and
// tasks are seeded into the config store when the server starts. Licence keys the
// stand-in holds are never valid, and adding a key is refused. Runs and queued tasks are recorded
// in the server's runs file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using IWTYPESLib;

namespace IWCLTCPLib
{
    /// <summary>A server object as its callers see it: castable to any interface it serves.</summary>
    public class ComObject : RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
    {
        private readonly object _target;

        private ComObject(object target) : base(typeof(MarshalByRefObject))
        {
            _target = target;
        }

        public static object Wrap(object target)
        {
            if (target == null || System.Runtime.Remoting.RemotingServices.IsTransparentProxy(target))
                return target;
            return new ComObject(target).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        /// <summary>The object serves an interface when it has every member of it.</summary>
        public bool CanCastTo(Type fromType, object o)
        {
            if (fromType.IsInstanceOfType(_target))
                return true;
            if (!fromType.IsInterface)
                return false;
            return AllMethods(fromType).All(m => FindTarget(m) != null);
        }

        private static IEnumerable<MethodInfo> AllMethods(Type interfaceType)
        {
            return interfaceType.GetMethods().Concat(interfaceType.GetInterfaces().SelectMany(i => i.GetMethods()));
        }

        private MethodInfo FindTarget(MethodBase called)
        {
            int count = called.GetParameters().Length;
            var candidates = _target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == called.Name && m.GetParameters().Length == count).ToList();
            return candidates.FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType)
                       .SequenceEqual(called.GetParameters().Select(p => p.ParameterType)))
                   ?? candidates.FirstOrDefault();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            try
            {
                if (call.MethodName == "GetType" && call.ArgCount == 0)
                    return new ReturnMessage(_target.GetType(), null, 0, call.LogicalCallContext, call);
                var method = FindTarget(call.MethodBase);
                if (method == null)
                    throw new COMException("No such interface supported", unchecked((int)0x80004002));
                var targetParameters = method.GetParameters();
                var args = call.Args.ToArray();
                for (int i = 0; i < args.Length; i++)
                    args[i] = Convert(args[i], targetParameters[i].ParameterType);
                var result = method.Invoke(_target, args);
                var calledParameters = call.MethodBase.GetParameters();
                for (int i = 0; i < args.Length; i++)
                    args[i] = Convert(args[i], calledParameters[i].ParameterType);
                var returnType = (call.MethodBase as MethodInfo)?.ReturnType ?? typeof(void);
                return new ReturnMessage(returnType == typeof(void) ? null : Convert(result, returnType), args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        /// <summary>
        /// Values cross as COM would pass them: structures of the same layout by their bytes,
        /// enumerations by their number, objects as server objects.
        /// </summary>
        private static object Convert(object value, Type type)
        {
            if (type.IsByRef)
                type = type.GetElementType();
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, System.Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            if (type.IsPrimitive)
                return System.Convert.ChangeType(value, type);
            if (type.IsValueType && value.GetType().IsValueType)
            {
                int size = Marshal.SizeOf(value);
                int bufferSize = Math.Max(size, Marshal.SizeOf(type));
                IntPtr p = Marshal.AllocHGlobal(bufferSize);
                try
                {
                    Marshal.Copy(new byte[bufferSize], 0, p, bufferSize);
                    Marshal.StructureToPtr(value, p, false);
                    return Marshal.PtrToStructure(p, type);
                }
                finally
                {
                    Marshal.FreeHGlobal(p);
                }
            }
            if (!value.GetType().IsValueType && !(value is string))
                return Wrap(value);
            return value;
        }
    }

    /// <summary>
    /// Extended access to a session's server objects, under the interface id the client uses.
    /// </summary>
    [Guid("280D8E23-E784-4031-855D-63C8CC94F2DF")]
    public interface ITCAPIExtendedAccess
    {
        object GetExtendedObject(uint dwObjID);
    }

    /// <summary>One running server: its stores and the sessions logged on to it.</summary>
    public partial class ServerState
    {
        private static readonly Dictionary<string, ServerState> Servers = new Dictionary<string, ServerState>(StringComparer.OrdinalIgnoreCase);
        private static readonly Guid UserEntryType = new Guid("DD5A3EE8-FACA-4de1-BDEB-4EBF6A638E26");
        private static readonly Guid FolderEntryType = new Guid("85EC12D5-96AF-435a-9D4F-334C9DF47CBB");
        private static readonly Guid TaskEntryType = new Guid("929C76D6-F7DC-47af-9058-1C56CC77EB7E");
        private static readonly Guid RecycleBinEntryType = new Guid("A5F47966-9EAC-43C4-97DE-A330CA661C46");
        private static readonly Guid GlobalRootEntryType = new Guid("CA8D3B58-1DC8-4f6b-B314-76C6DC4D56F4");
        /// <summary>Key of the encrypted user record (USRE chunk) the server shares with its clients.</summary>
        private const string UserRecordKey = "<USER_ENCRYPTION_KEY>";
        private uint _nextSessionId = 1;

        public ServerState(string name)
        {
            Name = name;
            ConfigStore = new ServerStore(_STORETYPE.STORETYPE_CONFIG);
            LogStore = new ServerStore(_STORETYPE.STORETYPE_LOGFILE);
            RepositoryStore = new ServerStore(_STORETYPE.STORETYPE_REPOSITORY);
            // The well-known folders every server has: sequence 1 and the task root, sequence 2.
            for (uint seq = 1; seq <= 2; seq++)
                ConfigStore.Save(new IWENTRYID { etEntryType = ENTRYTYPE.ET_FOLDER, guidEntryType = FolderEntryType, dwSeqID = seq }, new IWENTRYID(), 0, new byte[0]);
            // The recycle bin, built-in entry 3.
            ConfigStore.Save(new IWENTRYID { etEntryType = ENTRYTYPE.ET_SYSTEM, guidEntryType = RecycleBinEntryType, dwSeqID = 3 }, new IWENTRYID(), 0, new byte[0]);
            // The root of the global variables, formulas and functions.
            ConfigStore.Save(new IWENTRYID { etEntryType = ENTRYTYPE.ET_GLOBALROOT, guidEntryType = GlobalRootEntryType }, new IWENTRYID(), 0, new byte[0]);
        }

        public string Name { get; }
        public ServerStore ConfigStore { get; }
        public ServerStore LogStore { get; }
        public ServerStore RepositoryStore { get; }
        /// <summary>The options block the server keeps (empty until set).</summary>
        public byte[] Options { get; set; } = new byte[0];
        /// <summary>Sessions logged on: session id, user entry, user name.</summary>
        public List<Tuple<uint, IWENTRYID, string>> LoggedOn { get; } = new List<Tuple<uint, IWENTRYID, string>>();
        /// <summary>Licence keys the server holds (none of them valid).</summary>
        public List<string> LicenceKeys { get; } = new List<string>();

        /// <summary>The server of this name in this process (started on first logon).</summary>
        public static ServerState Get(string name)
        {
            lock (Servers)
            {
                if (!Servers.TryGetValue(name, out var state))
                    Servers[name] = state = new ServerState(name);
                return state;
            }
        }

        /// <summary>Forgets the servers started in this process.</summary>
        public static void Reset()
        {
            lock (Servers)
                Servers.Clear();
        }

        /// <summary>
        /// Logs the user on: the user's entry in the config store (made on first logon, found by
        /// its upper-case name as lookup string 1) and a new session id. A Windows account comes
        /// with its domain.
        /// </summary>
        public Tuple<uint, IWENTRYID, string> LogOn(string user, string windowsDomain = null)
        {
            IWENTRYID entry;
            try
            {
                ConfigStore.LookupEntry(ENTRYTYPE.ET_USER, UserEntryType, 1, user.ToUpperInvariant(), out entry);
            }
            catch (COMException)
            {
                ConfigStore.CreateEntry(ENTRYTYPE.ET_USER, UserEntryType, out entry);
                var data = new ChunkData();
                data.Add("USRE", Encrypt(UserRecord(user, windowsDomain, entry)));
                data.Add("LKP1", Encoding.Default.GetBytes(user.ToUpperInvariant()));
                ConfigStore.Save(entry, new IWENTRYID(), 1, data.ToBytes());
            }
            var session = Tuple.Create(_nextSessionId++, entry, user);
            LoggedOn.Add(session);
            return session;
        }
    }

    partial class ServerState
    {
        private static readonly Guid EventAgentEntryType = new Guid("FCDE15AC-F8AD-4925-9804-0C781571232C");
        private bool _seeded;

        /// <summary>
        /// An agent (event provider instance) registered with the server: an event agent entry in
        /// the config store with its instance name, computer and event provider.
        /// </summary>
        public IWENTRYID AddAgent(Guid provider, string name, string computer)
        {
            ConfigStore.CreateEntry(ENTRYTYPE.ET_EVENTAGENT, EventAgentEntryType, out var agent);
            var data = new ChunkData();
            data.Add("NAME", Encoding.Default.GetBytes(name ?? ""));
            data.Add("COMP", Encoding.Default.GetBytes(computer ?? ""));
            data.Add("TYPE", Encoding.Default.GetBytes(provider.ToString("B")));
            ConfigStore.Save(agent, new IWENTRYID(), 0, data.ToBytes());
            return agent;
        }

        /// <summary>
        /// When the server starts, the agents its definition names (Agent elements with Name,
        /// Computer and Provider) are registered, its folders and tasks are seeded and its options
        /// are set (Option elements).
        /// </summary>
        public void Seed(System.Xml.XmlDocument definition)
        {
            lock (this)
            {
                if (_seeded)
                    return;
                _seeded = true;
                foreach (System.Xml.XmlElement agent in definition.SelectNodes("/Server/Agent"))
                    AddAgent(new Guid(agent.GetAttribute("Provider")), agent.GetAttribute("Name"), agent.GetAttribute("Computer"));
                // The task root folder is named as the definition's top task folder.
                var top = definition.SelectSingleNode("/Server/Folder") as System.Xml.XmlElement;
                if (top != null)
                {
                    var root = new ChunkData();
                    root.Add("NAME", Encoding.Default.GetBytes(top.GetAttribute("Name")));
                    var rootId = new IWENTRYID { etEntryType = ENTRYTYPE.ET_FOLDER, guidEntryType = FolderEntryType, dwSeqID = 2 };
                    ConfigStore.Save(rootId, new IWENTRYID(), 0, root.ToBytes());
                    SeedFolder(top, rootId);
                }
                // The server's options block: one chunk per Option element (a Dword or a Text value).
                var options = new ChunkData();
                foreach (System.Xml.XmlElement option in definition.SelectNodes("/Server/Option"))
                    options.Add(option.GetAttribute("Name"), option.HasAttribute("Dword")
                        ? BitConverter.GetBytes(int.Parse(option.GetAttribute("Dword")))
                        : Encoding.Default.GetBytes(option.GetAttribute("Text")));
                Options = options.ToBytes();
            }
        }

        /// <summary>
        /// The folders and tasks of a definition folder, by name, under its entry; a task keeps the
        /// definition's Id as its entry id, so that it is run by that id.
        /// </summary>
        private void SeedFolder(System.Xml.XmlElement folder, IWENTRYID parent)
        {
            foreach (System.Xml.XmlElement child in folder.SelectNodes("Folder|Task"))
            {
                var data = new ChunkData();
                data.Add("NAME", Encoding.Default.GetBytes(child.GetAttribute("Name")));
                IWENTRYID entry;
                if (child.Name == "Task")
                {
                    // Its description and an empty variable table (its Variables serve TCAPI runs).
                    data.Add("DESC", Encoding.Default.GetBytes(child.GetAttribute("Description")));
                    data.Add("TVCT", BitConverter.GetBytes(0));
                    data.Add("TVAR", new byte[0]);
                    entry = new IWENTRYID { etEntryType = ENTRYTYPE.ET_TASK, guidEntryType = TaskEntryType, dwSeqID = uint.Parse(child.GetAttribute("Id")) };
                }
                else
                    ConfigStore.CreateEntry(ENTRYTYPE.ET_FOLDER, FolderEntryType, out entry);
                ConfigStore.Save(entry, parent, 0, data.ToBytes());
                SeedFolder(child, entry);
            }
        }

        /// <summary>
        /// The server's log entry of a task run or queue request (task category, information
        /// type): source is the task, text tells what happened, with the task id and run instance.
        /// </summary>
        public void LogTaskEvent(int taskId, string task, int instanceId, string text)
        {
            LogStore.CreateEntry(ENTRYTYPE.ET_TASK, Guid.Empty, out var entry);
            var data = new ChunkData();
            data.Add("NAME", Encoding.Default.GetBytes(task ?? ""));
            data.Add("TEXT", Encoding.Default.GetBytes(text));
            data.Add("TYPE", BitConverter.GetBytes(0));
            data.Add("HRST", BitConverter.GetBytes(0));
            data.Add("TKID", BitConverter.GetBytes(taskId));
            data.Add("TINS", BitConverter.GetBytes(instanceId));
            data.Add("TIME", BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()));
            LogStore.Save(entry, new IWENTRYID(), 0, data.ToBytes());
        }

        /// <summary>
        /// A task a client saved in the config store, as a task of the definition file (id and the
        /// name of its NAME chunk), so that it can be run and queued by id.
        /// </summary>
        public System.Xml.XmlElement TaskNode(int taskId)
        {
            var entry = ConfigStore.Entries().FirstOrDefault(e => e.Id.etEntryType == ENTRYTYPE.ET_TASK && e.Id.dwSeqID == (uint)taskId);
            if (entry == null)
                return null;
            var node = new System.Xml.XmlDocument().CreateElement("Task");
            node.SetAttribute("Id", taskId.ToString());
            node.SetAttribute("Name", Encoding.Default.GetString(new ChunkData(entry.Data).Get("NAME") ?? new byte[0]).TrimEnd('\0'));
            return node;
        }

        /// <summary>
        /// The server's user record (916 bytes): name, domain, password, e-mail, last logon,
        /// entry id, role flags, authentication type, SID, reserved, default administrator flag.
        /// A user the server definition names is a system administrator.
        /// </summary>
        private static byte[] UserRecord(string user, string windowsDomain, IWENTRYID entry)
        {
            var record = new byte[916];
            var name = Encoding.UTF8.GetBytes(user);
            Array.Copy(name, record, Math.Min(255, name.Length));
            var domain = Encoding.Default.GetBytes(windowsDomain ?? "");
            Array.Copy(domain, 0, record, 256, Math.Min(255, domain.Length));
            // Authentication: 0 a Windows account, 1 a user of the server's own.
            Array.Copy(BitConverter.GetBytes(windowsDomain == null ? 1 : 0), 0, record, 836, 4);
            Array.Copy(BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()), 0, record, 768, 8);
            Array.Copy(BitConverter.GetBytes((int)entry.etEntryType), 0, record, 776, 4);
            Array.Copy(entry.guidEntryType.ToByteArray(), 0, record, 780, 16);
            Array.Copy(BitConverter.GetBytes(entry.dwSeqID), 0, record, 796, 4);
            for (int flag = 0; flag < 4; flag++)
                Array.Copy(BitConverter.GetBytes(1), 0, record, 800 + flag * 4, 4);
            return record;
        }

        /// <summary>3DES (ECB, PKCS7) with the key's bytes, zero-padded to 24, as the client decrypts it.</summary>
        private static byte[] Encrypt(byte[] data)
        {
            var key = new byte[24];
            var given = Encoding.UTF8.GetBytes(UserRecordKey);
            Array.Copy(given, key, Math.Min(given.Length, key.Length));
            using (var des = System.Security.Cryptography.TripleDES.Create())
            {
                des.Mode = System.Security.Cryptography.CipherMode.ECB;
                des.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                des.Key = key;
                using (var encryptor = des.CreateEncryptor())
                    return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }

    /// <summary>The chunked entry data format of the stores: id, length, bytes, 4-byte padding.</summary>
    public class ChunkData
    {
        private readonly List<KeyValuePair<int, byte[]>> _chunks = new List<KeyValuePair<int, byte[]>>();

        public ChunkData() { }

        public ChunkData(byte[] data)
        {
            int offset = 0;
            while (data != null && offset + 8 <= data.Length)
            {
                int id = BitConverter.ToInt32(data, offset);
                int length = BitConverter.ToInt32(data, offset + 4);
                var value = new byte[length];
                Array.Copy(data, offset + 8, value, 0, length);
                _chunks.Add(new KeyValuePair<int, byte[]>(id, value));
                offset += 8 + length + (4 - length % 4) % 4;
            }
        }

        public static int ChunkId(string name)
        {
            return BitConverter.ToInt32(Enumerable.Reverse(Encoding.ASCII.GetBytes(name)).ToArray(), 0);
        }

        public byte[] Get(string name)
        {
            int id = ChunkId(name);
            return _chunks.Where(c => c.Key == id).Select(c => c.Value).FirstOrDefault();
        }

        public void Add(string name, byte[] value)
        {
            _chunks.Add(new KeyValuePair<int, byte[]>(ChunkId(name), value));
        }

        public byte[] ToBytes()
        {
            var bytes = new List<byte>();
            foreach (var c in _chunks)
            {
                bytes.AddRange(BitConverter.GetBytes(c.Key));
                bytes.AddRange(BitConverter.GetBytes(c.Value.Length));
                bytes.AddRange(c.Value);
                bytes.AddRange(new byte[(4 - c.Value.Length % 4) % 4]);
            }
            return bytes.ToArray();
        }
    }

    /// <summary>The client connector of one logged-on session.</summary>
    public class ServerConnector
    {
        private const int E_NOTFOUND = unchecked((int)0x80041205);
        /// <summary>HRESULT of a variable the context does not hold (the BPA API's accessors catch it).</summary>
        private const int VARIABLE_NOT_FOUND = unchecked((int)0x80041501);
        /// <summary>HRESULT with which the server refuses a licence key it does not accept.</summary>
        public const int LIC_E_INVALIDKEY = unchecked((int)0x80041191);
        private readonly ServerState _server;
        private readonly Tuple<uint, IWENTRYID, string> _session;
        private readonly Session _tcapiSession;
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        internal ServerConnector(ServerState server, Tuple<uint, IWENTRYID, string> session, Session tcapiSession)
        {
            _server = server;
            _session = session;
            _tcapiSession = tcapiSession;
        }

        public void Logon(string strServer, out IWENTRYID peidUserEntry) { peidUserEntry = _session.Item2; }

        public void LogonAsUser(string strServer, string strUserName, string strPassword, string strDomain, out IWENTRYID peidUserEntry) { peidUserEntry = _session.Item2; }

        public void NamedLogon(string strServer, string strUserName, string strPassword, out IWENTRYID peidUserEntry) { peidUserEntry = _session.Item2; }

        public void GetWindowsUser(out string strUserName, out string strDomain)
        {
            strUserName = Environment.UserName;
            strDomain = Environment.UserDomainName;
        }

        public void GetSessionID(out uint pdwSessionID) { pdwSessionID = _session.Item1; }

        public void GetStore(_STORETYPE StoreType, out IStoreMain ppStore)
        {
            ServerStore store = StoreType == _STORETYPE.STORETYPE_CONFIG ? _server.ConfigStore
                : StoreType == _STORETYPE.STORETYPE_LOGFILE ? _server.LogStore : _server.RepositoryStore;
            ppStore = (IStoreMain)ComObject.Wrap(store);
        }

        /// <summary>The same stores, for the client's main thread.</summary>
        public void GetStoreMainThread(_STORETYPE StoreType, out IStoreMain ppStore) { GetStore(StoreType, out ppStore); }

        public void RequestServerTime(uint dwReserved1, out _FILETIME pSystemTime, out _FILETIME pLocalTime, out _IW_TIME_ZONE_INFORMATION pTzi)
        {
            var now = DateTime.UtcNow;
            pSystemTime = ToFileTime(now.ToFileTimeUtc());
            pLocalTime = ToFileTime(now.ToLocalTime().ToFileTimeUtc() + (long)TimeZoneInfo.Local.GetUtcOffset(now).Ticks);
            pTzi = new _IW_TIME_ZONE_INFORMATION();
        }

        private static _FILETIME ToFileTime(long value)
        {
            return new _FILETIME { dwLowDateTime = (uint)(value & 0xFFFFFFFF), dwHighDateTime = (uint)(value >> 32) };
        }

        /// <summary>Logged-on users: entry id, session id, computer name, reserved bytes, peer address, hidden flag (292 bytes each).</summary>
        public void GetLoggedOnUsers(out uint pdwUsers, IntPtr pprgEntries)
        {
            const int EntrySize = 292;
            var users = _server.LoggedOn.ToList();
            pdwUsers = (uint)users.Count;
            IntPtr buffer = Marshal.AllocCoTaskMem(Math.Max(1, EntrySize * users.Count));
            for (int i = 0; i < users.Count; i++)
            {
                var entry = new byte[EntrySize];
                IntPtr p = new IntPtr(buffer.ToInt64() + i * EntrySize);
                Marshal.Copy(entry, 0, p, EntrySize);
                Marshal.StructureToPtr(users[i].Item2, p, false);
                Marshal.WriteInt32(p, Marshal.SizeOf(typeof(IWENTRYID)), (int)users[i].Item1);
                var computer = Encoding.Default.GetBytes(Environment.MachineName);
                Marshal.Copy(computer, 0, new IntPtr(p.ToInt64() + Marshal.SizeOf(typeof(IWENTRYID)) + 4), Math.Min(127, computer.Length));
            }
            Marshal.WriteIntPtr(pprgEntries, buffer);
        }

        public void TerminateTask(Guid guidTaskInstance) { }

        /// <summary>No task is running on the stand-in, so the status list is empty.</summary>
        public void RequestStatusList(uint dwReserved1, out uint pdwSlots, out uint pdwStructs, IntPtr ppStatusEntries)
        {
            pdwSlots = 0;
            pdwStructs = 0;
            if (ppStatusEntries != IntPtr.Zero)
                Marshal.WriteIntPtr(ppStatusEntries, IntPtr.Zero);
        }

        // Run requests (the run parameters block the client sends) are recorded as runs.
        public void RunSync(ref uint lpcbData, IntPtr ppData) { _tcapiSession.RecordRequest("Run", lpcbData, ppData); }

        public void RunAsync(uint dwInstanceID, ref uint lpcbData, IntPtr ppData) { _tcapiSession.RecordRequest("RunAsync", lpcbData, ppData); }

        public void QueueTask(ref uint lpcbData, IntPtr ppData) { _tcapiSession.RecordRequest("Queued", lpcbData, ppData); }

        /// <summary>System tasks give no data back on the stand-in.</summary>
        public void DoSysTaskEx(uint dwSysTaskCmd, ref uint lpcbData, IntPtr ppData)
        {
            lpcbData = 0;
            if (ppData != IntPtr.Zero)
                Marshal.WriteIntPtr(ppData, IntPtr.Zero);
        }

        public void StreamDataPacket(IWSTREAMTYPE StreamType, uint dwPacketNo, uint cbTotalDataSize, uint cbPacketData, ref byte pPacketData) { }

        public void GetLicenseDetails(string bstrKey, out _LPLICENSEDETAILS pLicDetails)
        {
            throw new COMException("The licence key is not valid.", LIC_E_INVALIDKEY);
        }

        // Row locks: the stand-in serves one client at a time, so a lock is always granted.
        public void RSLock(IWENTRYID eidEntry, int bRow, ref RSLS_LOCKTYPE prsLockType, out ENTRYTYPE pParentType, out RSLS_LOCKTYPE prsParentLockType)
        {
            pParentType = eidEntry.etEntryType;
            prsParentLockType = prsLockType;
        }

        public void RSUnLock(IWENTRYID eidEntry) { }

        /// <summary>Registers an agent (see ServerState.AddAgent); it runs as the session's user.</summary>
        public void RegisterAgent(Guid guidEvProv, string strEPAInstanceName, string strComputerName, out IWENTRYID lpeidAgent, out string pbstrUsername, out string pbstrPassword)
        {
            lpeidAgent = _server.AddAgent(guidEvProv, strEPAInstanceName, strComputerName);
            pbstrUsername = _session.Item3;
            pbstrPassword = "";
        }

        public void UnregisterAgent(IWENTRYID id, string instanceName, string computerName) { UnRegisterAgent(id, out _, out _); }

        public void UnRegisterAgent(IWENTRYID eidAgent, out string pbstrEPAInstanceName, out string pbstrComputerName)
        {
            var data = new ChunkData(_server.ConfigStore.Data(eidAgent));
            pbstrEPAInstanceName = Encoding.Default.GetString(data.Get("NAME") ?? new byte[0]);
            pbstrComputerName = Encoding.Default.GetString(data.Get("COMP") ?? new byte[0]);
            _server.ConfigStore.DeleteEntry(eidAgent);
        }

        /// <summary>The stand-in holds no valid main licence: the entry comes back empty.</summary>
        public void GetMainLicense(out _LICENSEENTRY pLicInfo) { pLicInfo = new _LICENSEENTRY(); }

        public void GetServerOptions(out uint pcbData, IntPtr ppbData)
        {
            var options = _server.Options;
            pcbData = (uint)options.Length;
            IntPtr buffer = Marshal.AllocCoTaskMem(Math.Max(1, options.Length));
            Marshal.Copy(options, 0, buffer, options.Length);
            Marshal.WriteIntPtr(ppbData, buffer);
        }

        /// <summary>
        /// A block passed as its first byte by reference reaches the stand-in through its proxy
        /// (ComObject) as that byte alone, so a block of more than one byte cannot be taken: the
        /// options stay as they are.
        /// </summary>
        public void SetServerOptions(uint cbData, ref byte pbData)
        {
            if (cbData > 1)
                throw new COMException("The server stand-in cannot take an options block through its proxy.", unchecked((int)0x80004001));
            _server.Options = cbData == 1 ? new[] { pbData } : new byte[0];
        }

        /// <summary>System task 3 looks a Windows account up.</summary>
        public void DoSysTask(uint dwSysTaskCmd, ref _SYSTASKPARAMS pParams)
        {
            if (dwSysTaskCmd == LookupWindowsAccount)
                pParams.szParam6 = WindowsAccountSid(Text(pParams.szParam5), Text(pParams.szParam6));
        }

        private const uint LookupWindowsAccount = 3;

        private static string Text(sbyte[] chars)
        {
            var bytes = (chars ?? new sbyte[0]).TakeWhile(c => c != 0).Select(c => (byte)c).ToArray();
            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// The SID of a Windows account the server knows (this machine's account, or one the
        /// server definition names as a WindowsUser): S-1-5-21-n, n taken from the account name.
        /// An unknown account is not mapped (ERROR_NONE_MAPPED).
        /// </summary>
        private sbyte[] WindowsAccountSid(string domain, string name)
        {
            if (!_tcapiSession.KnowsWindowsAccount(domain, name))
                throw new COMException("No mapping between account names and security IDs was done.", unchecked((int)0x80070534));
            var sid = new byte[256];
            sid[0] = 1;
            sid[1] = 2;
            sid[7] = 5;
            Array.Copy(BitConverter.GetBytes(21), 0, sid, 8, 4);
            Array.Copy(BitConverter.GetBytes((domain + "\\" + name).ToUpperInvariant().Aggregate(17, (h, c) => h * 31 + c)), 0, sid, 12, 4);
            return sid.Select(b => (sbyte)b).ToArray();
        }

        public void ScheduleNow(int lTaskID) { _tcapiSession.Record("Queued", lTaskID); }

        public void GetTaskID(string strTaskPath, out int plTaskID) { plTaskID = _tcapiSession.ResolveTaskID(strTaskPath); }

        public void SendInformCBNotifications(uint dwCBNotificationsBitmask) { }

        // Server variables, by context and name.
        public void SetVariable(string bstrContext, string bstrVarName, object varValue) { _variables[bstrContext + "\\" + bstrVarName] = varValue; }

        public void GetVariable(string bstrContext, string bstrVarName, out object pVarVal)
        {
            if (!_variables.TryGetValue(bstrContext + "\\" + bstrVarName, out pVarVal))
                throw new COMException("Variable not found: " + bstrVarName, VARIABLE_NOT_FOUND);
        }

        public void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName)
        {
            GetVariable(bstrContext, bstrVarName, out var value);
            _variables.Remove(bstrContext + "\\" + bstrVarName);
            _variables[bstrContext + "\\" + bstrNewVarName] = value;
        }

        public void RemoveVariable(string bstrContext, string bstrVarName) { _variables.Remove(bstrContext + "\\" + bstrVarName); }

        public void RemoveAllVariables(string bstrContext)
        {
            foreach (var key in _variables.Keys.Where(k => k.StartsWith(bstrContext + "\\")).ToList())
                _variables.Remove(key);
        }

        // Licensing: the server accepts no key.
        public void AddProductKey(string bstrKey) { throw new COMException("The licence key is not valid.", LIC_E_INVALIDKEY); }

        public void UpgradeMainKey(string bstrKey) { throw new COMException("The licence key is not valid.", LIC_E_INVALIDKEY); }

        public void DelProductKey(string bstrKey)
        {
            if (!_server.LicenceKeys.Remove(bstrKey))
                throw new COMException("The licence key is not installed.", E_NOTFOUND);
        }

        public void EnumProductLicenseEntries(out uint lpdwEntries, IntPtr pprgLicenses)
        {
            lpdwEntries = 0;
            Marshal.WriteIntPtr(pprgLicenses, Marshal.AllocCoTaskMem(1));
        }
    }

    /// <summary>An in-memory store of entries (id, parent, user data, chunked data).</summary>
    public class ServerStore
    {
        private const int SM_E_NOTFOUND = -2147220987;
        private readonly object _lock = new object();
        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<long, Queue<Entry>> _cursors = new Dictionary<long, Queue<Entry>>();
        private List<Entry> _transactionCopy;
        private uint _nextSeq = 3;
        private long _nextCursor = 1;
        private Queue<Entry> _defaultCursor = new Queue<Entry>();

        public ServerStore(_STORETYPE type)
        {
            StoreType = type;
        }

        public _STORETYPE StoreType { get; }

        public class Entry
        {
            public IWENTRYID Id;
            public IWENTRYID Parent;
            public uint UserData;
            public byte[] Data;
            public bool Saved;
            public Entry Clone() { return (Entry)MemberwiseClone(); }
        }

        private static bool Same(IWENTRYID a, IWENTRYID b)
        {
            return a.etEntryType == b.etEntryType && a.guidEntryType == b.guidEntryType && a.dwSeqID == b.dwSeqID;
        }

        private static COMException NotFound()
        {
            return new COMException("Entry not found", SM_E_NOTFOUND);
        }

        // An entry whose type GUID no other entry has (a repository schema) is also found by that
        // GUID with sequence 0, the way the repository rows name their schema.
        private Entry Find(IWENTRYID id)
        {
            return _entries.FirstOrDefault(e => Same(e.Id, id))
                ?? (id.dwSeqID == 0 && _entries.Where(e => e.Id.etEntryType == id.etEntryType && e.Id.guidEntryType == id.guidEntryType).Take(2).ToList() is var same && same.Count == 1 ? same[0] : null)
                ?? throw new COMException("Entry not found " + id.etEntryType + " " + id.guidEntryType + " " + id.dwSeqID, SM_E_NOTFOUND);
        }

        public void InitStore(_STORETYPE StoreType) { }

        public void CreateEntry(ENTRYTYPE etEntryType, Guid guidEntryType, out IWENTRYID pEntryID)
        {
            lock (_lock)
            {
                pEntryID = new IWENTRYID { etEntryType = etEntryType, guidEntryType = guidEntryType, dwSeqID = _nextSeq++ };
                _entries.Add(new Entry { Id = pEntryID, Data = new byte[0] });
            }
        }

        public void Save(IWENTRYID eidEntry, IWENTRYID eidParent, uint dwUserData, byte[] data)
        {
            lock (_lock)
            {
                var entry = _entries.FirstOrDefault(e => Same(e.Id, eidEntry));
                if (entry == null)
                    _entries.Add(entry = new Entry { Id = eidEntry });
                // An entry saved under an id of its own (a task of the definition) keeps later ids clear of it.
                _nextSeq = Math.Max(_nextSeq, eidEntry.dwSeqID + 1);
                entry.Parent = eidParent;
                entry.UserData = dwUserData;
                entry.Data = data;
                entry.Saved = true;
            }
        }

        public void SaveEntry(IWENTRYID eidEntry, IWENTRYID eidParent, uint dwUserData, uint cbData, IntPtr lpbData)
        {
            var data = new byte[cbData];
            if (cbData > 0)
                Marshal.Copy(lpbData, data, 0, (int)cbData);
            Save(eidEntry, eidParent, dwUserData, data);
        }

        public void OpenEntry(IWENTRYID eidEntry, IntPtr LOCKINFO, IntPtr lpeidParent, IntPtr lpdwUserData, IntPtr lpcbData, IntPtr lppbData)
        {
            Entry entry;
            lock (_lock)
                entry = Find(eidEntry);
            if (lpeidParent != IntPtr.Zero)
                Marshal.StructureToPtr(entry.Parent, lpeidParent, false);
            if (lpdwUserData != IntPtr.Zero)
                Marshal.WriteInt32(lpdwUserData, (int)entry.UserData);
            WriteData(entry, lpcbData, lppbData);
        }

        private static void WriteData(Entry entry, IntPtr lpcbData, IntPtr lppbData)
        {
            if (lpcbData != IntPtr.Zero)
                Marshal.WriteInt32(lpcbData, entry.Data.Length);
            if (lppbData != IntPtr.Zero)
            {
                IntPtr buffer = Marshal.AllocCoTaskMem(Math.Max(1, entry.Data.Length));
                Marshal.Copy(entry.Data, 0, buffer, entry.Data.Length);
                Marshal.WriteIntPtr(lppbData, buffer);
            }
        }

        private static void WriteData(Entry entry, out uint lpcbData, IntPtr lppbData)
        {
            lpcbData = (uint)entry.Data.Length;
            if (lppbData != IntPtr.Zero)
            {
                IntPtr buffer = Marshal.AllocCoTaskMem(Math.Max(1, entry.Data.Length));
                Marshal.Copy(entry.Data, 0, buffer, entry.Data.Length);
                Marshal.WriteIntPtr(lppbData, buffer);
            }
        }

        /// <summary>Saving several entries at once is not offered by the stand-in store.</summary>
        public void SaveMultipleEntries(uint dwEntries, IntPtr prgEntries)
        {
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }

        /// <summary>Opening several entries at once is not offered by the stand-in store.</summary>
        public void OpenMultipleEntries(uint dwEntries, ref IWENTRYID prgEntryIDs, IntPtr pprgEntries)
        {
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }

        /// <summary>Opening the children as one block is not offered by the stand-in store.</summary>
        public void OpenChildrenByParent(IWENTRYID eidParent, ref ENTRYTYPE lpetEntryType, ref Guid lpguidEntryType, out uint lpdwEntries, IntPtr pprgEntries)
        {
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }

        /// <summary>The saved entries as they are now.</summary>
        public List<Entry> Entries()
        {
            lock (_lock)
                return _entries.Where(e => e.Saved).ToList();
        }

        /// <summary>The data of an entry.</summary>
        public byte[] Data(IWENTRYID eidEntry)
        {
            lock (_lock)
                return Find(eidEntry).Data;
        }

        public void DeleteEntry(IWENTRYID eidEntry)
        {
            lock (_lock)
                _entries.Remove(Find(eidEntry));
        }

        private IEnumerable<Entry> Children(IWENTRYID parent)
        {
            return _entries.Where(e => e.Saved && Same(e.Parent, parent));
        }

        public void RecursiveDelete(IWENTRYID eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType)
        {
            lock (_lock)
            {
                foreach (var child in Filter(Children(eidParent), lpetEntryType, lpguidEntryType).ToList())
                    DeleteTree(child);
                var self = _entries.FirstOrDefault(e => Same(e.Id, eidParent));
                if (self != null && lpetEntryType == IntPtr.Zero && lpguidEntryType == IntPtr.Zero)
                    _entries.Remove(self);
            }
        }

        private void DeleteTree(Entry entry)
        {
            foreach (var child in Children(entry.Id).ToList())
                DeleteTree(child);
            _entries.Remove(entry);
        }

        public void IsChildEntry(IWENTRYID eidParent, IWENTRYID eidEntry)
        {
            lock (_lock)
            {
                for (var e = Find(eidEntry); ; e = Find(e.Parent))
                {
                    if (Same(e.Parent, eidParent))
                        return;
                    if (e.Parent.dwSeqID == 0)
                        throw NotFound();
                }
            }
        }

        private static IEnumerable<Entry> Filter(IEnumerable<Entry> entries, IntPtr lpetEntryType, IntPtr lpguidEntryType)
        {
            if (lpetEntryType != IntPtr.Zero)
            {
                var type = (ENTRYTYPE)Marshal.ReadInt32(lpetEntryType);
                entries = entries.Where(e => e.Id.etEntryType == type);
            }
            if (lpguidEntryType != IntPtr.Zero)
            {
                var guid = (Guid)Marshal.PtrToStructure(lpguidEntryType, typeof(Guid));
                entries = entries.Where(e => e.Id.guidEntryType == guid);
            }
            return entries;
        }

        private bool LookupMatches(Entry entry, uint stringNum, string lookup)
        {
            var value = new ChunkData(entry.Data).Get("LKP" + stringNum);
            return value != null && string.Equals(Encoding.Default.GetString(value).TrimEnd('\0'), lookup, StringComparison.OrdinalIgnoreCase);
        }

        private IntPtr NewCursor(IEnumerable<Entry> entries, out Queue<Entry> queue)
        {
            lock (_lock)
            {
                queue = new Queue<Entry>(entries.ToList());
                long handle = _nextCursor++;
                _cursors[handle] = queue;
                return new IntPtr(handle);
            }
        }

        private static Entry Next(Queue<Entry> queue)
        {
            if (queue == null || queue.Count == 0)
                throw NotFound();
            return queue.Dequeue();
        }

        private Queue<Entry> Cursor(IntPtr hCtx)
        {
            lock (_lock)
                return _cursors.TryGetValue(hCtx.ToInt64(), out var q) ? q : throw new ArgumentException("hCtx");
        }

        public void LookupEntry(ENTRYTYPE etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID lpeidEntry)
        {
            lock (_lock)
                lpeidEntry = (_entries.FirstOrDefault(e => e.Saved && e.Id.etEntryType == etEntryType && e.Id.guidEntryType == guidEntryType && LookupMatches(e, dwStringNum, szLookupStr)) ?? throw NotFound()).Id;
        }

        public void FindFirstByGUID(Guid guidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            lock (_lock)
                _defaultCursor = new Queue<Entry>(_entries.Where(e => e.Saved && e.Id.guidEntryType == guidEntryType).ToList());
            FindNext(out lpeidEntry, out lpcbData, lppbData);
        }

        public void FindFirstByParent(IWENTRYID eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            lock (_lock)
                _defaultCursor = new Queue<Entry>(Filter(Children(eidParent), lpetEntryType, lpguidEntryType).ToList());
            FindNext(out lpeidEntry, out lpcbData, lppbData);
        }

        public void FindNext(out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            var entry = Next(_defaultCursor);
            lpeidEntry = entry.Id;
            WriteData(entry, out lpcbData, lppbData);
        }

        public void CtxFindFirstByGUID(out IntPtr lphCtx, Guid guidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            List<Entry> entries;
            lock (_lock)
                entries = _entries.Where(e => e.Saved && e.Id.guidEntryType == guidEntryType).ToList();
            lphCtx = NewCursor(entries, out var queue);
            var entry = Next(queue);
            lpeidEntry = entry.Id;
            WriteData(entry, out lpcbData, lppbData);
        }

        public void CtxFindFirstByParent(out IntPtr lphCtx, IWENTRYID eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            List<Entry> entries;
            lock (_lock)
                entries = Filter(Children(eidParent), lpetEntryType, lpguidEntryType).ToList();
            lphCtx = NewCursor(entries, out var queue);
            var entry = Next(queue);
            lpeidEntry = entry.Id;
            WriteData(entry, out lpcbData, lppbData);
        }

        public void CtxFindNext(IntPtr hCtx, out IWENTRYID lpeidEntry, out uint lpcbData, IntPtr lppbData)
        {
            var entry = Next(Cursor(hCtx));
            lpeidEntry = entry.Id;
            WriteData(entry, out lpcbData, lppbData);
        }

        public void CloseCtxHandle(IntPtr hCtx)
        {
            lock (_lock)
                _cursors.Remove(hCtx.ToInt64());
        }

        public void CtxLookupEntry(out IntPtr lphCtx, ENTRYTYPE etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID lpeidEntry)
        {
            List<Entry> entries;
            lock (_lock)
                entries = _entries.Where(e => e.Saved && e.Id.etEntryType == etEntryType && e.Id.guidEntryType == guidEntryType && LookupMatches(e, dwStringNum, szLookupStr)).ToList();
            lphCtx = NewCursor(entries, out var queue);
            lpeidEntry = Next(queue).Id;
        }

        public void CtxLookupByParent(out IntPtr lphCtx, IWENTRYID eidParent, ENTRYTYPE etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, out IWENTRYID lpeidEntry)
        {
            List<Entry> entries;
            lock (_lock)
                entries = Children(eidParent).Where(e => e.Id.etEntryType == etEntryType && e.Id.guidEntryType == guidEntryType && LookupMatches(e, dwStringNum, szLookupStr)).ToList();
            lphCtx = NewCursor(entries, out var queue);
            lpeidEntry = Next(queue).Id;
        }

        public void CtxLookupNextEntry(IntPtr hCtx, out IWENTRYID lpeidEntry)
        {
            lpeidEntry = Next(Cursor(hCtx)).Id;
        }

        // Paging of the log store: a query picks the log entries (see EventLogQuery.cs), which are
        // then read page by page as store entries (id, parent, user data, data in COM task memory).
        private List<Entry> _queryResult = new List<Entry>();

        public void ExecuteSqlQuery(int bRootLevelOnly, string queryWherePart)
        {
            var matched = EventLogQuery.Run(Entries(), queryWherePart ?? "");
            lock (_lock)
                _queryResult = matched;
            if (matched.Count == 0)
                throw NotFound();
        }

        /// <summary>
        /// The log viewer's filter (see EventLogQuery.Filter): the event types and categories it
        /// shows and the time range. A filter on one task's runs is not offered by the stand-in.
        /// </summary>
        public void ExecuteQuery(int bRootLevelOnly, object logFilter)
        {
            if (Flag(logFilter, "bFilterOnTask"))
                throw new COMException("Filtering on a task run is not offered by the server stand-in.", unchecked((int)0x80004001));
            var matched = EventLogQuery.Filter(Entries(),
                new[] { Flag(logFilter, "bInformation"), Flag(logFilter, "bWarning"), Flag(logFilter, "bError") },
                new Dictionary<ENTRYTYPE, bool>
                {
                    { ENTRYTYPE.ET_SYSTEM, Flag(logFilter, "bSystem") },
                    { ENTRYTYPE.ET_TASK, Flag(logFilter, "bTask") },
                    { ENTRYTYPE.ET_ACTION, Flag(logFilter, "bAction") },
                    { ENTRYTYPE.ET_EVENT, Flag(logFilter, "bEvent") },
                    { ENTRYTYPE.ET_SECURITYLOGENTRY, Flag(logFilter, "bSecurity") },
                    { ENTRYTYPE.ET_AUDIT, Flag(logFilter, "bAudit") }
                },
                Flag(logFilter, "bTimedMin") ? Time(logFilter, "ftTimedMin") : (DateTime?)null,
                Flag(logFilter, "bTimedMax") ? Time(logFilter, "ftTimedMax") : (DateTime?)null);
            lock (_lock)
                _queryResult = matched;
            if (matched.Count == 0)
                throw NotFound();
        }

        // The filter comes as the client's own structure: its fields are read by name.
        private static bool Flag(object filter, string field) => System.Convert.ToInt32(filter.GetType().GetField(field).GetValue(filter)) != 0;

        private static DateTime Time(object filter, string field)
        {
            var time = filter.GetType().GetField(field).GetValue(filter);
            long high = System.Convert.ToUInt32(time.GetType().GetField("dwHighDateTime").GetValue(time));
            long low = System.Convert.ToUInt32(time.GetType().GetField("dwLowDateTime").GetValue(time));
            return DateTime.FromFileTimeUtc((high << 32) | low);
        }

        public void GetEntryCount(out uint lpdwEntries)
        {
            lock (_lock)
                lpdwEntries = (uint)_queryResult.Count;
        }

        public void RequestRows(uint dwStartRow, uint dwRequestRows, out uint lpdwEntries, ref IntPtr pprgEntries)
        {
            List<Entry> rows;
            lock (_lock)
                rows = _queryResult.Skip((int)dwStartRow).Take((int)dwRequestRows).ToList();
            if (rows.Count == 0)
                throw NotFound();
            int rowSize = Marshal.SizeOf(typeof(_STOREENTRY));
            IntPtr buffer = Marshal.AllocCoTaskMem(rowSize * rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                IntPtr data = Marshal.AllocCoTaskMem(Math.Max(1, rows[i].Data.Length));
                Marshal.Copy(rows[i].Data, 0, data, rows[i].Data.Length);
                var row = new _STOREENTRY { eidEntry = rows[i].Id, eidParent = rows[i].Parent, dwUserData = rows[i].UserData, cbData = (uint)rows[i].Data.Length, pData = data };
                Marshal.StructureToPtr(row, new IntPtr(buffer.ToInt64() + i * rowSize), false);
            }
            lpdwEntries = (uint)rows.Count;
            pprgEntries = buffer;
        }

        public void CleanupCache(uint dwReserved1)
        {
            lock (_lock)
                _queryResult = new List<Entry>();
        }

        // Locks: the stand-in serves one client at a time, so an entry is never locked by another.
        public void UnlockEntry(IWENTRYID eidEntry) { }

        public void GetLockInfo(IWENTRYID eidEntry, out int lpbLocked, out LOCKINFO lpLockInfo)
        {
            lpbLocked = 0;
            lpLockInfo = new LOCKINFO();
        }

        // Transactions: a rollback puts back the entries as they were at BeginTrans.
        public void BeginTrans()
        {
            lock (_lock)
                _transactionCopy = _entries.Select(e => e.Clone()).ToList();
        }

        public void CommitTrans()
        {
            lock (_lock)
                _transactionCopy = null;
        }

        public void RollbackTrans()
        {
            lock (_lock)
            {
                if (_transactionCopy != null)
                {
                    _entries.Clear();
                    _entries.AddRange(_transactionCopy);
                }
                _transactionCopy = null;
            }
        }
    }
}
