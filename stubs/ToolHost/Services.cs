// Tool host stand-in: the services the product's designer and task engine hand to a tool
// (design time: tool utilities, mappable objects, exposed lists, memory config; run time: status,
// log, counters, namespace resolver, memory runtime, debugger) and the XmlData custom object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RALVANO.StrongTypes;

namespace ToolHost
{
    /// <summary>The XmlData custom object (type A9777EF8-...): answers "XML Data" with its XML.</summary>
    [Serializable]
    public class XmlDataObject : ICustomData
    {
        public static readonly Guid TypeId = new Guid("A9777EF8-B96B-4536-A292-6BFE6F60492B");

        public XmlDataObject(string xml) { Xml = xml; }

        public string Xml { get; set; }

        public object[] DispatchCall(string callName, object[] inParams)
        {
            if (callName == "XML Data")
                return new object[] { Xml };
            return null;
        }
    }

    /// <summary>
    /// A source the step editor can choose: an XmlData output of another step (or a task variable),
    /// with its schema. The host's object map stores these.
    /// </summary>
    [Serializable]
    public class MappableObject : IMappableObject, IObjectInformationAccessor, ICustomObjectInformation
    {
        private readonly string _stepName;
        private readonly string _parameterName;
        private readonly string _schema;
        private readonly ObjectType _type;

        public MappableObject(string stepName, string parameterName, string schema, ObjectType type)
        {
            _stepName = stepName;
            _parameterName = parameterName;
            _schema = schema;
            _type = type;
        }

        public string StepName { get { return _stepName; } }
        public string ParameterName { get { return _parameterName; } }
        public ObjectType Type { get { return _type; } }
        public object ObjectConfig { get { return this; } }
        public ICustomObjectInformation CustomObjectInformation { get { return this; } }
        Guid ICustomObjectInformation.TypeId { get { return XmlDataObject.TypeId; } }
        public string TypeName { get { return "XmlData"; } }

        /// <summary>"XSD_Schema_&lt;property&gt;" and "XSD Schema" give the object's schema.</summary>
        public object GetConfigField(string fieldName)
        {
            if (fieldName == "XSD_Schema_" + _parameterName || fieldName == "XSD Schema")
                return _schema;
            return "";
        }

        public string ParameterSourceDisplayName { get { return ToString(); } }

        public override string ToString() { return _stepName + " - " + _parameterName; }

        public override bool Equals(object obj)
        {
            MappableObject other = obj as MappableObject;
            return other != null && other._stepName == _stepName && other._parameterName == _parameterName;
        }

        public override int GetHashCode() { return (_stepName + "\n" + _parameterName).GetHashCode(); }
    }

    /// <summary>The sources of the task that the step editor may map.</summary>
    public class MappableObjects : IMappableObjects, ICustomMappableObjects
    {
        private readonly List<MappableObject> _objects = new List<MappableObject>();

        public void Add(MappableObject mappableObject) { _objects.Add(mappableObject); }

        public IList<IMappableObject> GetObjects(ObjectType objectType)
        {
            List<IMappableObject> result = new List<IMappableObject>();
            foreach (MappableObject o in _objects)
                if (objectType == ObjectType.AllObjectTypes || o.Type == objectType)
                    result.Add(o);
            return result;
        }

        public IList<IMappableObject> GetObjects(ObjectType objectType, Guid toolGuid)
        {
            // Every source of the stand-in is an XmlData object; other custom types have none.
            if (toolGuid != XmlDataObject.TypeId)
                return new List<IMappableObject>();
            return GetObjects(objectType);
        }
    }

    /// <summary>The objects a step exposes (GetOutputs).</summary>
    public class ExposedObjectsList : IExposedObjectsList
    {
        public readonly List<KeyValuePair<string, string>> Objects = new List<KeyValuePair<string, string>>();

        public void AddObject(ObjectType objectType, string propertyName, string propertyDisplayName)
        {
            Objects.Add(new KeyValuePair<string, string>(propertyName, propertyDisplayName));
        }
    }

    /// <summary>The plain properties a step exposes (GetOutputs).</summary>
    public class ExposedPropertiesList : IExposedPropertiesList
    {
        private readonly List<string> _properties = new List<string>();

        public void AddProperty(string propertyName) { _properties.Add(propertyName); }
        public string GetProperty(int index) { return _properties[index]; }
        public int Count { get { return _properties.Count; } }
        public IList<string> Properties { get { return _properties; } }
    }

    /// <summary>The designer's side of an open step editor.</summary>
    public class ToolUtilities : IToolUtilities
    {
        public DialogResult? EditorResult { get; private set; }
        public int SourceChanges { get; private set; }
        public event EventHandler EditorClosed;

        public IEntryData CreateNewDataObject() { return new StoreFile(Path.GetTempFileName()).GetEntry("data"); }

        public void NotifyStepEditorClosed(DialogResult dialogResult)
        {
            EditorResult = dialogResult;
            if (EditorClosed != null)
                EditorClosed(this, EventArgs.Empty);
        }

        public void NotifySourceChange() { SourceChanges++; }

        public IList<ITaskEvent> EnumTaskEvents() { return new List<ITaskEvent>(); }
    }

    /// <summary>Memory (memory manager) settings of a step; the stand-in has no memory manager.</summary>
    public class ToolMemoryConfig : IToolMemoryConfig
    {
        public bool MemorySupport { get; set; }

        public DialogResult ShowMemoryManager(Form parentWindow)
        {
            MessageBox.Show(parentWindow, "The tool host stand-in has no memory manager.", "Memory");
            return DialogResult.Cancel;
        }
    }

    /// <summary>Writes the task log to the host's output.</summary>
    public class ConsoleLogger : ILogger
    {
        private readonly TextWriter _writer;
        public readonly List<string> Entries = new List<string>();

        public ConsoleLogger(TextWriter writer) { _writer = writer; }

        public void LogEvent(LogEventType eventType, string message, int errorCode)
        {
            string line = "[log " + eventType + " " + errorCode + "] " + message;
            Entries.Add(line);
            if (_writer != null)
                _writer.WriteLine(line);
        }
    }

    /// <summary>Records the step status and progress text.</summary>
    public class StatusUpdater : IStatusUpdater
    {
        private readonly TextWriter _writer;

        public StatusUpdater(TextWriter writer) { _writer = writer; }

        public StepStatus Status { get; private set; }
        public string Progress { get; private set; }

        public void UpdateStepStatusProgress(StepStatus status, string progressText)
        {
            Status = status;
            Progress = progressText;
            if (_writer != null)
                _writer.WriteLine("[status " + status + "] " + progressText);
        }

        public void UpdateStepProgress(string progressText)
        {
            Progress = progressText;
            if (_writer != null)
                _writer.WriteLine("[progress] " + progressText);
        }
    }

    public class IterationCounter : IIterationCounter
    {
        public int SuccessCount { get; set; }
        public int FailureCount { get; set; }
    }

    /// <summary>
    /// Resolves {=Variables("x")} and {=System.Variables("x")} markers from the variables given to
    /// the host. An unknown variable fails, as in the task engine.
    /// </summary>
    public class NamespaceResolver : INamespaceResolver
    {
        private static readonly Regex Marker = new Regex(@"\{=(System\.)?Variables\(""([^""]*)""\)\}");
        private readonly Dictionary<string, string> _taskVariables;
        private readonly Dictionary<string, string> _globalVariables;

        public NamespaceResolver(Dictionary<string, string> taskVariables, Dictionary<string, string> globalVariables)
        {
            _taskVariables = taskVariables;
            _globalVariables = globalVariables;
        }

        private string Lookup(Match match)
        {
            return Variable(match).Value;
        }

        private TaskVariable Variable(Match match)
        {
            Dictionary<string, string> table = match.Groups[1].Success ? _globalVariables : _taskVariables;
            if (!table.ContainsKey(match.Groups[2].Value))
                throw new KeyNotFoundException("Unknown variable in marker " + match.Value);
            return new TaskVariable(table, match.Groups[2].Value);
        }

        public string ExpandText(string text, bool expandAll)
        {
            if (text == null)
                return null;
            return Marker.Replace(text, Lookup);
        }

        /// <summary>The variable a marker names, as an object whose Value can be read and set.</summary>
        public object ResolveMarker(string marker)
        {
            Match match = Marker.Match(marker ?? "");
            if (!match.Success || match.Index != 0 || match.Length != marker.Trim().Length)
                throw new ArgumentException("Not a variable marker: " + marker);
            return Variable(match);
        }

        public void DisposeResolvedObject(object resolvedObject) { }
    }

    /// <summary>A task or global variable as the resolver hands it out: setting Value changes the variable.</summary>
    public class TaskVariable
    {
        private readonly Dictionary<string, string> _table;

        public TaskVariable(Dictionary<string, string> table, string name)
        {
            _table = table;
            Name = name;
        }

        public string Name { get; private set; }

        public string Value
        {
            get { return _table[Name]; }
            set { _table[Name] = value; }
        }

        public override string ToString() { return Value; }
    }

    public class ToolMemoryRuntime : IToolMemoryRuntime
    {
        public int Started, Succeeded, Failed;
        public void ProcessingStart(bool RNLPRow) { Started++; }
        public void ProcessingStart() { Started++; }
        public void ProcessingSucceeded() { Succeeded++; }
        public void ProcessingFailed() { Failed++; }
    }

    public class ToolDebugger : IToolDebugger
    {
        public void WaitForDebugger(bool breakAfterAttach) { }
    }
}
