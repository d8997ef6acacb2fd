// Stand-in for the product's task server client API (COM IWCLTCPLib). The real API talks to the
// product's server; this one serves a task server stand-in: an XML definition of the server's
// users, folders, tasks and task variables, found as <dir>/<server>.xml, where <dir> is the
// directory named by the TCAPI_STANDIN_DIR environment variable (default: the directory of this
// assembly). Running a task sets each output variable from its Expression (with {Variable}
// placeholders filled from the task's variables) and records the run in <server>.runs.xml;
// queueing records the queued task there. Example definition:
//   <Server>
//     <User Name="admin" Password="secret" />
//     <Folder Name="Tasks">
//       <Folder Name="Sales">
//         <Task Id="7" Name="Invoice">
//           <Variable Name="Customer" Type="String" Flags="1" Parameter="true" />
//           <Variable Name="Total" Type="String" Flags="2" Parameter="true" Expression="Total for {Customer}" />
//         </Task>
//       </Folder>
//     </Folder>
//   </Server>
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;

namespace IWCLTCPLib
{
    public enum LOGONTYPE
    {
        MWLOGON_TYPE_NOUI = 0,
        MWLOGON_TYPE_UI = 1,
        // The names other callers use.
        LOGONTYPE_Standard = 2,
        LOGONTYPE_Windows = 3,
    }

    public enum TCAPI_TVT
    {
        TCTVT_TYPE_STRING = 0,
        TCTVT_TYPE_NUMBER = 1,
        TCTVT_TYPE_DATE = 2,
    }

    public interface ITCAPI
    {
        TCAPISession Logon(LOGONTYPE LOGONTYPE, object ServerName, object UserName, object Password, object Domain = null);
        bool ConnectCallbackOnLogon { get; set; }
    }

    public delegate void ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler(int InstanceID);
    public delegate void ITCAPISessionEvents_APINotifyEventHandler(int lNotifyInfo);
    public delegate void ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler(int InstanceID, int lTaskRunStatus);

    public interface ITCAPISession
    {
        // The session's events, which the BPA API's session wrapper hands on.
        event ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete;
        event ITCAPISessionEvents_APINotifyEventHandler APINotify;
        event ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2;
        ITCAPITaskFolders Folders { get; }
        int ResolveTaskID(string TaskPath);
        ITCAPITaskItem OpenTaskItem(object TaskPathID);
        // Members the BPA API's session wrappers call.
        void ImportTaskFile(string FileName, object DestinationFolder, object Options);
        ITCAPICategories Categories { get; }
        bool NoAutoReconnectUI { set; }
    }

    public interface ITCAPICategories : IEnumerable
    {
        int Count { get; }
        ITCAPICategory this[object Lookup] { get; }
    }

    public interface ITCAPICategory
    {
        string Name { get; }
        string Description { get; }
    }

    public interface TCAPISession : ITCAPISession
    {
    }

    public interface ITCAPITaskFolders : IEnumerable
    {
        int Count { get; }
        ITCAPITaskFolder this[object Lookup] { get; }
    }

    public interface ITCAPITaskFolder
    {
        string Name { get; }
        ITCAPITaskFolders ChildFolders { get; }
        ITCAPITaskItems Contents { get; }
        /// <summary>The categories of the session the folder belongs to.</summary>
        ITCAPICategories Categories { get; }
    }

    public interface ITCAPITaskItems : IEnumerable
    {
        int Count { get; }
        ITCAPITaskItem this[object Lookup] { get; }
    }

    public interface ITCAPITaskItem
    {
        void Reload(int lReserved);
        void RunSync();
        void QueueTask();
        string Name { get; }
        int TaskID { get; }
        bool Disabled { get; set; }
        string Description { get; }
        ITCAPITaskVariables Variables { get; }
        int LastTaskRunStatus { get; }
        // Members the BPA API's task wrappers call.
        void RunAsync(int InstanceID);
        string TaskOwner { get; }
        ITCAPICategories Categories { get; }
    }

    public interface ITCAPITaskVariables : IEnumerable
    {
        int Count { get; }
        ITCAPITaskVariable this[object Lookup] { get; }
        void Reload();
        void UpdateStore();
    }

    public interface ITCAPITaskVariable
    {
        string Name { get; }
        int VarFlags { get; }
        TCAPI_TVT VarType { get; }
        bool Parameter { get; }
        object Value { get; set; }
        // Members the BPA API's variable wrappers call.
        string Description { get; }
        object ParameterValue { get; set; }
    }

    /// <summary>Creates sessions on a task server stand-in.</summary>
    public class TCAPIClass : ITCAPI
    {
        /// <summary>HRESULT of a failed logon (bad user name or password).</summary>
        public const int E_LOGON_FAILED = unchecked((int)0x8009030C);
        /// <summary>HRESULT of an unreachable server.</summary>
        public const int E_SERVICE_NOT_AVAILABLE = unchecked((int)0x8007064D);

        public bool ConnectCallbackOnLogon { get; set; }

        public TCAPISession Logon(LOGONTYPE LOGONTYPE, object ServerName, object UserName, object Password, object Domain)
        {
            string server = Convert.ToString(ServerName);
            string path = ServerDefinitionPath(server);
            if (string.IsNullOrEmpty(server) || !File.Exists(path))
                throw new COMException("The server '" + server + "' is not available.", E_SERVICE_NOT_AVAILABLE);
            XmlDocument definition = new XmlDocument();
            definition.Load(path);
            string user = Convert.ToString(UserName);
            string password = Convert.ToString(Password);
            string windowsDomain = null;
            XmlElement userNode = null;
            if (LOGONTYPE == LOGONTYPE.LOGONTYPE_Windows)
            {
                // A Windows logon: this machine's account when no user is given, else a
                // WindowsUser of the definition (with its Password, when it names one).
                windowsDomain = Given(Domain) ?? Environment.UserDomainName;
                user = Given(UserName) ?? Environment.UserName;
                bool passwordMatches = true;
                foreach (XmlElement u in definition.SelectNodes("/Server/WindowsUser"))
                    if (string.Equals(u.GetAttribute("Domain"), windowsDomain, StringComparison.OrdinalIgnoreCase) && string.Equals(u.GetAttribute("Name"), user, StringComparison.OrdinalIgnoreCase))
                        passwordMatches = !u.HasAttribute("Password") || u.GetAttribute("Password") == Given(Password);
                if (Session.KnowsWindowsAccount(definition, windowsDomain, user) && passwordMatches)
                    userNode = definition.CreateElement("User");
                if (userNode != null)
                    userNode.SetAttribute("Name", user);
            }
            else
            {
                foreach (XmlElement u in definition.SelectNodes("/Server/User"))
                    if (string.Equals(u.GetAttribute("Name"), user, StringComparison.OrdinalIgnoreCase) && u.GetAttribute("Password") == password)
                        userNode = u;
            }
            if (userNode == null)
                throw new COMException("The logon attempt failed. (Exception from HRESULT: 0x" + E_LOGON_FAILED.ToString("X8") + ")", E_LOGON_FAILED);
            // The session's server objects (see ServerStandIn.cs) are reached as COM objects.
            ServerState state = ServerState.Get(server);
            state.Seed(definition);
            Session session = new Session(path, definition);
            session.Connector = new ServerConnector(state, state.LogOn(userNode.GetAttribute("Name"), windowsDomain), session);
            session.Server = state;
            return (TCAPISession)ComObject.Wrap(session);
        }

        /// <summary>A logon argument the caller gave (an omitted one comes as Missing or null).</summary>
        private static string Given(object value)
        {
            return value == null || value is System.Reflection.Missing || value == Type.Missing ? null : Convert.ToString(value);
        }

        /// <summary>Where the stand-in looks for the definition of a server.</summary>
        public static string ServerDefinitionPath(string server)
        {
            string dir = Environment.GetEnvironmentVariable("TCAPI_STANDIN_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.GetDirectoryName(typeof(TCAPIClass).Assembly.Location);
            foreach (char c in Path.GetInvalidFileNameChars())
                server = (server ?? "").Replace(c, '_');
            return Path.Combine(dir, server + ".xml");
        }
    }

    internal class Session : TCAPISession, ITCAPIExtendedAccess
    {
        /// <summary>Id under which a session hands out its server's client connector.</summary>
        public const uint ClientConnectorObjectId = 0x3D00;

        /// <summary>The client connector of the session's server.</summary>
        internal ServerConnector Connector { get; set; }

        /// <summary>The server whose config store holds the tasks its clients made.</summary>
        internal ServerState Server { get; set; }

        public object GetExtendedObject(uint dwObjID)
        {
            if (dwObjID != ClientConnectorObjectId || Connector == null)
                throw new COMException("No such object: " + dwObjID, unchecked((int)0x80004002));
            return ComObject.Wrap(Connector);
        }

        /// <summary>Records a run request the server got as a parameters block.</summary>
        internal void RecordRequest(string kind, uint size, IntPtr data)
        {
            byte[] bytes = new byte[size];
            IntPtr block = data == IntPtr.Zero ? IntPtr.Zero : Marshal.ReadIntPtr(data);
            if (size > 0 && block != IntPtr.Zero)
                Marshal.Copy(block, bytes, 0, (int)size);
            string runsPath = Path.ChangeExtension(_path, ".runs.xml");
            XmlDocument runs = new XmlDocument();
            if (File.Exists(runsPath))
                runs.Load(runsPath);
            else
                runs.AppendChild(runs.CreateElement("Runs"));
            XmlElement record = runs.CreateElement(kind);
            record.SetAttribute("Time", DateTime.UtcNow.ToString("o"));
            record.SetAttribute("Parameters", Convert.ToBase64String(bytes));
            runs.DocumentElement.AppendChild(record);
            runs.Save(runsPath);
        }

        /// <summary>Records a run request the server got by task id.</summary>
        internal void Record(string kind, int taskId)
        {
            Record(kind, (TaskItem)OpenTaskItem(taskId), 0);
        }

        private readonly string _path;
        private readonly XmlDocument _definition;

        public Session(string path, XmlDocument definition)
        {
            _path = path;
            _definition = definition;
        }

        /// <summary>The server's top folders: index 0 holds the categories, index 1 the task tree.</summary>
        public ITCAPITaskFolders Folders
        {
            get
            {
                List<ITCAPITaskFolder> top = new List<ITCAPITaskFolder>();
                top.Add(new Folder(this, null, "Categories"));
                foreach (XmlElement f in _definition.SelectNodes("/Server/Folder"))
                    top.Add(new Folder(this, f, f.GetAttribute("Name")));
                return new FolderList(top);
            }
        }

        /// <summary>A Windows account the server can resolve: this machine's own, or a WindowsUser of the definition.</summary>
        internal bool KnowsWindowsAccount(string domain, string name)
        {
            return KnowsWindowsAccount(_definition, domain, name);
        }

        internal static bool KnowsWindowsAccount(XmlDocument definition, string domain, string name)
        {
            if (string.Equals(domain, Environment.UserDomainName, StringComparison.OrdinalIgnoreCase) && string.Equals(name, Environment.UserName, StringComparison.OrdinalIgnoreCase))
                return true;
            foreach (XmlElement u in definition.SelectNodes("/Server/WindowsUser"))
                if (string.Equals(u.GetAttribute("Domain"), domain, StringComparison.OrdinalIgnoreCase) && string.Equals(u.GetAttribute("Name"), name, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        public int ResolveTaskID(string TaskPath)
        {
            return ((TaskItem)OpenTaskItem(TaskPath)).TaskID;
        }

        public ITCAPITaskItem OpenTaskItem(object TaskPathID)
        {
            if (TaskPathID is uint)
                TaskPathID = (int)(uint)TaskPathID; // an id may come as an unsigned number
            foreach (XmlElement task in _definition.SelectNodes("//Task"))
            {
                if (TaskPathID is int ? task.GetAttribute("Id") == TaskPathID.ToString() : TaskPath(task) == Convert.ToString(TaskPathID))
                    return new TaskItem(this, task);
            }
            XmlElement stored = TaskPathID is int && Server != null ? Server.TaskNode((int)TaskPathID) : null;
            if (stored != null)
                return new TaskItem(this, stored);
            throw new COMException("Task not found: " + TaskPathID, unchecked((int)0x80070002));
        }

        private static string TaskPath(XmlElement task)
        {
            string path = task.GetAttribute("Name");
            for (XmlElement f = task.ParentNode as XmlElement; f != null && f.Name == "Folder"; f = f.ParentNode as XmlElement)
                path = f.GetAttribute("Name") + "\\" + path;
            return path;
        }

        /// <summary>Importing task files is not offered by the stand-in server.</summary>
        public void ImportTaskFile(string FileName, object DestinationFolder, object Options)
        {
            throw new COMException("The stand-in server does not import task files.", unchecked((int)0x80004001));
        }

        /// <summary>The server's categories, from its Category elements.</summary>
        public ITCAPICategories Categories
        {
            get { return new CategoryList(_definition.SelectNodes("/Server/Category")); }
        }

        public bool NoAutoReconnectUI { set { } }

        public event ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete;
        public event ITCAPISessionEvents_APINotifyEventHandler APINotify;
        public event ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2;

        /// <summary>Tells the listeners that the run with this instance id has finished.</summary>
        internal void RaiseAsyncCallComplete(int instanceId, int status)
        {
            NotifyAsyncCallComplete?.Invoke(instanceId);
            NotifyAsyncCallComplete2?.Invoke(instanceId, status);
        }

        /// <summary>Appends a run or queue record to the server's log file.</summary>
        internal void Record(string kind, TaskItem task, int status)
        {
            string runsPath = Path.ChangeExtension(_path, ".runs.xml");
            XmlDocument runs = new XmlDocument();
            if (File.Exists(runsPath))
                runs.Load(runsPath);
            else
                runs.AppendChild(runs.CreateElement("Runs"));
            XmlElement record = runs.CreateElement(kind);
            record.SetAttribute("TaskId", task.TaskID.ToString());
            record.SetAttribute("Task", task.Name);
            record.SetAttribute("Time", DateTime.UtcNow.ToString("o"));
            record.SetAttribute("Status", status.ToString());
            foreach (Variable v in task.VariableList)
            {
                XmlElement value = runs.CreateElement("Variable");
                value.SetAttribute("Name", v.Name);
                value.InnerText = Convert.ToString(v.Value);
                record.AppendChild(value);
            }
            runs.DocumentElement.AppendChild(record);
            runs.Save(runsPath);
            Server?.LogTaskEvent(task.TaskID, task.Name, 0, kind == "Queued" ? "Task '" + task.Name + "' queued." : "Task '" + task.Name + "' completed.");
        }
    }

    internal class CategoryList : ITCAPICategories
    {
        private readonly List<ITCAPICategory> _categories = new List<ITCAPICategory>();
        public CategoryList(XmlNodeList nodes)
        {
            foreach (XmlElement c in nodes)
                _categories.Add(new Category(c.GetAttribute("Name"), c.GetAttribute("Description")));
        }
        public int Count { get { return _categories.Count; } }
        public ITCAPICategory this[object Lookup]
        {
            get
            {
                if (Lookup is int)
                    return _categories[(int)Lookup];
                foreach (ITCAPICategory c in _categories)
                    if (c.Name == Convert.ToString(Lookup))
                        return c;
                throw new COMException("Category not found: " + Lookup, unchecked((int)0x80070002));
            }
        }
        public IEnumerator GetEnumerator() { return _categories.GetEnumerator(); }
    }

    internal class Category : ITCAPICategory
    {
        public Category(string name, string description) { Name = name; Description = description; }
        public string Name { get; private set; }
        public string Description { get; private set; }
    }

    internal class FolderList : ITCAPITaskFolders
    {
        private readonly List<ITCAPITaskFolder> _folders;
        public FolderList(List<ITCAPITaskFolder> folders) { _folders = folders; }
        public int Count { get { return _folders.Count; } }
        public ITCAPITaskFolder this[object Lookup]
        {
            get
            {
                if (Lookup is int)
                    return _folders[(int)Lookup];
                foreach (ITCAPITaskFolder f in _folders)
                    if (f.Name == Convert.ToString(Lookup))
                        return f;
                throw new COMException("Folder not found: " + Lookup, unchecked((int)0x80070002));
            }
        }
        public IEnumerator GetEnumerator() { return _folders.GetEnumerator(); }
    }

    internal class Folder : ITCAPITaskFolder
    {
        private readonly Session _session;
        private readonly XmlElement _node;
        private readonly string _name;

        public Folder(Session session, XmlElement node, string name)
        {
            _session = session;
            _node = node;
            _name = name;
        }

        public ITCAPICategories Categories { get { return _session.Categories; } }
        public string Name { get { return _name; } }

        public ITCAPITaskFolders ChildFolders
        {
            get
            {
                List<ITCAPITaskFolder> children = new List<ITCAPITaskFolder>();
                if (_node != null)
                    foreach (XmlElement f in _node.SelectNodes("Folder"))
                        children.Add(new Folder(_session, f, f.GetAttribute("Name")));
                return new FolderList(children);
            }
        }

        public ITCAPITaskItems Contents
        {
            get
            {
                List<ITCAPITaskItem> items = new List<ITCAPITaskItem>();
                if (_node != null)
                    foreach (XmlElement t in _node.SelectNodes("Task"))
                        items.Add(new TaskItem(_session, t));
                return new TaskItemList(items);
            }
        }
    }

    internal class TaskItemList : ITCAPITaskItems
    {
        private readonly List<ITCAPITaskItem> _items;
        public TaskItemList(List<ITCAPITaskItem> items) { _items = items; }
        public int Count { get { return _items.Count; } }
        public ITCAPITaskItem this[object Lookup]
        {
            get
            {
                if (Lookup is int)
                    return _items[(int)Lookup];
                foreach (ITCAPITaskItem t in _items)
                    if (t.Name == Convert.ToString(Lookup))
                        return t;
                throw new COMException("Task not found: " + Lookup, unchecked((int)0x80070002));
            }
        }
        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    internal class TaskItem : ITCAPITaskItem
    {
        private static readonly Regex Placeholder = new Regex(@"\{([^{}]+)\}");
        private readonly Session _session;
        private readonly XmlElement _node;
        private List<Variable> _variables;
        private int _lastStatus;

        public TaskItem(Session session, XmlElement node)
        {
            _session = session;
            _node = node;
            Reload(0);
        }

        public string Name { get { return _node.GetAttribute("Name"); } }
        public int TaskID { get { return int.Parse(_node.GetAttribute("Id")); } }
        public bool Disabled
        {
            get { return _node.GetAttribute("Disabled") == "true"; }
            set { _node.SetAttribute("Disabled", value ? "true" : "false"); }
        }
        public string Description { get { return _node.GetAttribute("Description"); } }
        public int LastTaskRunStatus { get { return _lastStatus; } }
        internal List<Variable> VariableList { get { return _variables; } }
        public ITCAPITaskVariables Variables { get { return new VariableList(this); } }

        public void Reload(int lReserved)
        {
            _variables = new List<Variable>();
            foreach (XmlElement v in _node.SelectNodes("Variable"))
                _variables.Add(new Variable(v));
        }

        /// <summary>
        /// Runs the task: each output variable with an Expression gets the expression with the
        /// task's variable values filled in. A disabled task fails. Status 1 is success.
        /// </summary>
        public void RunSync()
        {
            if (Disabled)
                throw new COMException("The task '" + Name + "' is disabled.", unchecked((int)0x80004005));
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (Variable v in _variables)
                values[v.Name] = Convert.ToString(v.Value);
            foreach (Variable v in _variables)
            {
                if (v.Expression != null && (v.VarFlags & 2) == 2)
                    v.Value = Placeholder.Replace(v.Expression, m => values.ContainsKey(m.Groups[1].Value) ? values[m.Groups[1].Value] : m.Value);
            }
            _lastStatus = 1;
            _session.Record("Run", this, _lastStatus);
        }

        /// <summary>Runs the task as RunSync does, then reports the run under the instance id.</summary>
        public void RunAsync(int InstanceID)
        {
            RunSync();
            _session.RaiseAsyncCallComplete(InstanceID, _lastStatus);
        }

        public string TaskOwner { get { return _node.GetAttribute("Owner"); } }

        /// <summary>The task's categories: the server categories named in its Categories attribute.</summary>
        public ITCAPICategories Categories
        {
            get
            {
                XmlDocument doc = _node.OwnerDocument;
                List<string> names = new List<string>(_node.GetAttribute("Categories").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                XmlDocument selected = new XmlDocument();
                selected.AppendChild(selected.CreateElement("Categories"));
                foreach (XmlElement c in doc.SelectNodes("/Server/Category"))
                    if (names.Contains(c.GetAttribute("Name")))
                        selected.DocumentElement.AppendChild(selected.ImportNode(c, true));
                return new CategoryList(selected.DocumentElement.SelectNodes("Category"));
            }
        }

        /// <summary>Queues the task with the current variable values (recorded by the server).</summary>
        public void QueueTask()
        {
            if (Disabled)
                throw new COMException("The task '" + Name + "' is disabled.", unchecked((int)0x80004005));
            _session.Record("Queued", this, 0);
        }
    }

    internal class VariableList : ITCAPITaskVariables
    {
        private readonly TaskItem _task;
        public VariableList(TaskItem task) { _task = task; }
        public int Count { get { return _task.VariableList.Count; } }
        public ITCAPITaskVariable this[object Lookup]
        {
            get
            {
                if (Lookup is int)
                    return _task.VariableList[(int)Lookup];
                foreach (Variable v in _task.VariableList)
                    if (v.Name == Convert.ToString(Lookup))
                        return v;
                throw new COMException("Variable not found: " + Lookup, unchecked((int)0x80070002));
            }
        }
        public void Reload() { _task.Reload(0); }
        public void UpdateStore() { }
        public IEnumerator GetEnumerator() { return _task.VariableList.GetEnumerator(); }
    }

    internal class Variable : ITCAPITaskVariable
    {
        private readonly XmlElement _node;

        public Variable(XmlElement node)
        {
            _node = node;
            Value = node.GetAttribute("Value");
        }

        public string Name { get { return _node.GetAttribute("Name"); } }
        public int VarFlags { get { return int.Parse(_node.GetAttribute("Flags")); } }
        public TCAPI_TVT VarType
        {
            get
            {
                string type = _node.GetAttribute("Type");
                return type == "" ? TCAPI_TVT.TCTVT_TYPE_STRING : (TCAPI_TVT)Enum.Parse(typeof(TCAPI_TVT), "TCTVT_TYPE_" + type.ToUpperInvariant());
            }
        }
        public bool Parameter { get { return _node.GetAttribute("Parameter") != "false"; } }
        public string Expression { get { return _node.HasAttribute("Expression") ? _node.GetAttribute("Expression") : null; } }
        public object Value { get; set; }
        public string Description { get { return _node.GetAttribute("Description"); } }
        /// <summary>The value the variable is given when the task is run with parameters.</summary>
        public object ParameterValue { get { return Value; } set { Value = value; } }
    }
}
