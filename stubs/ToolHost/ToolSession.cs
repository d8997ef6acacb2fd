// Tool host stand-in: drives one tool assembly the way the product's designer and task engine do.
// Design time: ToolGlobal.GetIcon/GetToolCategoryInfo/GetToolPosition, ShowGlobalSettingsEditor;
// ToolConfig.SetStoreEntries -> GetOutputs -> InitMemory -> ShowStepEditor (non-modal, until the
// tool reports NotifyStepEditorClosed) -> GetSelectedSources -> NotifyEntrySaved.
// Run time: ToolRuntime Initialise -> PostInitialise -> property inputs -> Run -> outputs.
// The host's licence check on a tool (in the product's tool stub) is made by the command line
// (Program.cs), which refuses: there are no licence keys. ToolSession itself runs behind it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RALVANO.StrongTypes;

namespace ToolHost
{
    /// <summary>What a step run gave back.</summary>
    public class RunResult
    {
        public Exception Error;
        public StepStatus Status;
        public string Progress;
        public int SuccessCount;
        public int FailureCount;
        public readonly Dictionary<string, string> Outputs = new Dictionary<string, string>();
        public readonly List<string> Log = new List<string>();
    }

    public class ToolSession
    {
        private static readonly List<string> ProbeDirectories = new List<string>();
        private readonly Assembly _assembly;
        private readonly StoreFile _store;
        private IToolGlobal _global;

        static ToolSession()
        {
            // The editors run on this thread without a synchronization context: the product's
            // host has none to offer a tool, and Mono's HTTP stack would otherwise post the
            // completion of a web call made from an editor back to the blocked UI thread.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            ProbeDirectories.Add(AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string name = new AssemblyName(args.Name).Name;
                foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                    if (loaded.GetName().Name == name)
                        return loaded;
                foreach (string dir in ProbeDirectories.ToArray())
                {
                    string path = Path.Combine(dir, name + ".dll");
                    if (File.Exists(path))
                        return Assembly.LoadFrom(path);
                }
                return null;
            };
        }

        /// <summary>Loads the tool assembly and opens (or starts) the store file.</summary>
        public ToolSession(string toolAssemblyPath, string storePath)
        {
            string fullPath = Path.GetFullPath(toolAssemblyPath);
            lock (ProbeDirectories)
            {
                string dir = Path.GetDirectoryName(fullPath);
                if (!ProbeDirectories.Contains(dir))
                    ProbeDirectories.Insert(0, dir);
            }
            _assembly = Assembly.LoadFrom(fullPath);
            _store = new StoreFile(storePath);
        }

        public Assembly ToolAssembly { get { return _assembly; } }
        public StoreFile Store { get { return _store; } }
        public FileStoreEntry GlobalEntry { get { return _store.GetEntry("global"); } }
        public FileStoreEntry StepEntry(string stepName) { return _store.GetEntry("step:" + stepName); }

        /// <summary>Creates Tool.&lt;name&gt; of the tool assembly (the classes may be internal).</summary>
        public object CreateToolObject(string className)
        {
            Type type = _assembly.GetType("Tool." + className, true);
            return Activator.CreateInstance(type, true);
        }

        public IToolGlobal Global
        {
            get
            {
                if (_global == null)
                    _global = (IToolGlobal)CreateToolObject("ToolGlobal");
                return _global;
            }
        }

        /// <summary>Category, positions and which icon sizes the tool supplies.</summary>
        public string Describe()
        {
            string category = null;
            int categoryPosition = 0;
            Global.GetToolCategoryInfo(ref category, ref categoryPosition);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("assembly: " + _assembly.GetName().Name);
            sb.AppendLine("category: " + category + " (position " + categoryPosition + ")");
            sb.AppendLine("tool position: " + Global.GetToolPosition());
            foreach (IconType iconType in new[] { IconType.Icon16, IconType.Icon24, IconType.Icon32, IconType.Icon48 })
            {
                Icon globalIcon = null, stepIcon = null;
                Global.GetIcon(iconType, ref globalIcon);
                IToolConfig config = (IToolConfig)CreateToolObject("ToolConfig");
                config.GetIcon(iconType, ref stepIcon);
                sb.AppendLine("icon " + iconType + ": global " + Describe(globalIcon) + ", step " + Describe(stepIcon));
            }
            return sb.ToString();
        }

        private static string Describe(Icon icon) { return icon == null ? "none" : icon.Width + "x" + icon.Height; }

        /// <summary>Shows the tool's global settings editor, then saves the global entry.</summary>
        public void ShowGlobalSettingsEditor(Action<Form> onShown)
        {
            using (NoSynchronizationContext())
            using (FormWatcher.Watch(onShown))
                Global.ShowGlobalSettingsEditor(GlobalEntry, new ToolUtilities());
            _store.Save();
        }

        /// <summary>Runs the caller's block with no synchronization context on this thread (restored on dispose).</summary>
        private static IDisposable NoSynchronizationContext()
        {
            System.Threading.SynchronizationContext previous = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            return new Restore(() => System.Threading.SynchronizationContext.SetSynchronizationContext(previous));
        }

        private class Restore : IDisposable
        {
            private readonly Action _action;
            public Restore(Action action) { _action = action; }
            public void Dispose() { _action(); }
        }

        /// <summary>A configured ToolConfig for a step (SetStoreEntries done).</summary>
        public IToolConfig CreateConfig(FileStoreEntry step)
        {
            IToolConfig config = (IToolConfig)CreateToolObject("ToolConfig");
            config.SetStoreEntries(step, GlobalEntry);
            return config;
        }

        /// <summary>GetOutputs of the step: exposed objects and plain properties.</summary>
        public void GetOutputs(string stepName, out ExposedObjectsList objects, out ExposedPropertiesList properties)
        {
            objects = new ExposedObjectsList();
            properties = new ExposedPropertiesList();
            CreateConfig(StepEntry(stepName)).GetOutputs(objects, properties);
        }

        /// <summary>
        /// Opens the step editor non-modally and runs the message loop until the tool reports that
        /// it closed. On OK the selected sources are taken into the step's object map, the tool is
        /// told the entry is saved, and the store is written. Returns the editor's result.
        /// </summary>
        public DialogResult EditStep(string stepName, bool newStep, MappableObjects sources, Action<Form> onShown)
        {
            FileStoreEntry step = StepEntry(stepName);
            IToolConfig config = CreateConfig(step);
            config.GetOutputs(new ExposedObjectsList(), new ExposedPropertiesList());
            ToolMemoryConfig memory = new ToolMemoryConfig();
            config.InitMemory(memory);

            ToolUtilities utilities = new ToolUtilities();
            ApplicationContext loop = new ApplicationContext();
            utilities.EditorClosed += (s, e) => loop.ExitThread();
            IntPtr handle = IntPtr.Zero;
            using (NoSynchronizationContext())
            using (FormWatcher.Watch(onShown))
            {
                config.ShowStepEditor(null, newStep, utilities, sources ?? new MappableObjects(), memory, ref handle);
                if (utilities.EditorResult == null)
                    Application.Run(loop);
            }

            DialogResult result = utilities.EditorResult ?? DialogResult.Cancel;
            if (result == DialogResult.OK)
            {
                ObjectMap map = new ObjectMap();
                config.GetSelectedSources(map);
                step.SetObjectMapField(map);
                config.NotifyEntrySaved(step);
                step.SaveEntry();
            }
            return result;
        }

        /// <summary>
        /// Runs a step: Initialise, PostInitialise, the given properties (inputs), Run; then reads
        /// every output named by GetOutputs (XmlData objects as their XML).
        /// </summary>
        public RunResult Run(string stepName, IDictionary<string, object> properties, Dictionary<string, string> variables, Dictionary<string, string> globalVariables, TextWriter log)
        {
            FileStoreEntry step = StepEntry(stepName);
            RunResult result = new RunResult();
            ConsoleLogger logger = new ConsoleLogger(log);
            StatusUpdater status = new StatusUpdater(log);
            IterationCounter counter = new IterationCounter();

            object runtime = CreateToolObject("ToolRuntime");
            IRuntimeInitialise init = (IRuntimeInitialise)runtime;
            try
            {
                init.Initialise(step, GlobalEntry, status, logger, counter, new ToolDebugger());
                init.PostInitialise(new NamespaceResolver(variables ?? new Dictionary<string, string>(), globalVariables ?? new Dictionary<string, string>()), new ToolMemoryRuntime());
                if (properties != null)
                    foreach (KeyValuePair<string, object> property in properties)
                        SetProperty(runtime, property.Key, property.Value);
                init.Run();
            }
            catch (Exception ex)
            {
                result.Error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
            }

            ExposedObjectsList objects;
            ExposedPropertiesList exposed;
            GetOutputs(stepName, out objects, out exposed);
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, string> o in objects.Objects)
                names.Add(o.Key);
            names.AddRange(exposed.Properties);
            foreach (string name in names)
            {
                try
                {
                    result.Outputs[name] = OutputText(GetProperty(runtime, name));
                }
                catch (Exception ex)
                {
                    result.Outputs[name] = "<unavailable: " + (ex.InnerException ?? ex).Message + ">";
                }
            }

            result.Status = status.Status;
            result.Progress = status.Progress;
            result.SuccessCount = counter.SuccessCount;
            result.FailureCount = counter.FailureCount;
            result.Log.AddRange(logger.Entries);
            return result;
        }

        private static string OutputText(object value)
        {
            IDocumentFormatter formatter = value as IDocumentFormatter;
            if (formatter != null)
                return FormatDocuments(formatter);
            ICustomData data = value as ICustomData;
            if (data != null)
            {
                object[] xml = data.DispatchCall("XML Data", null);
                return xml == null || xml.Length == 0 ? null : Convert.ToString(xml[0]);
            }
            return value == null ? null : Convert.ToString(value);
        }

        /// <summary>
        /// Drives a document output as the task engine does: every row of its recordset is appended,
        /// then the format is ended; the documents it hands back are returned one after another.
        /// </summary>
        public static string FormatDocuments(IDocumentFormatter formatter)
        {
            DocumentCollector collector = new DocumentCollector();
            formatter.InitialiseDocumentFormatter(collector);
            IRecordset rs = formatter.GetRecordset();
            if (rs != null)
            {
                try
                {
                    rs.MoveFirst();
                    while (true)
                    {
                        formatter.AppendDocumentPartFromRow();
                        rs.MoveNext();
                    }
                }
                catch (EndOfRecordsetException)
                {
                }
            }
            formatter.EndDocumentFormat();
            return string.Join("\n", collector.Documents.ToArray());
        }

        private class DocumentCollector : IDocumentFormatterEvents
        {
            public readonly List<string> Documents = new List<string>();

            public void NotifyDocumentFinished(string contentType, string fileExtension, Stream document, IList<Attachment> attachments)
            {
                using (StreamReader reader = new StreamReader(document))
                    Documents.Add("<!-- document " + (Documents.Count + 1) + ": " + contentType + ", " + fileExtension + ", " + (attachments == null ? 0 : attachments.Count) + " attachment(s) -->\n" + reader.ReadToEnd());
            }
        }

        /// <summary>Sets a runtime property by name (class property, or IResolveDynamicProperty).</summary>
        public static void SetProperty(object runtime, string name, object value)
        {
            // Names match without regard to case, as in the product host's late-bound (IDispatch) calls.
            PropertyInfo property = runtime.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && property.CanWrite)
            {
                property.SetValue(runtime, value, null);
                return;
            }
            IResolveDynamicProperty dynamic = runtime as IResolveDynamicProperty;
            if (dynamic != null && dynamic.IsPropertySupported(name))
            {
                dynamic.SetProperty(name, value);
                return;
            }
            throw new MissingMemberException(runtime.GetType().FullName, name);
        }

        /// <summary>Reads a runtime property by name (class property, or IResolveDynamicProperty).</summary>
        public static object GetProperty(object runtime, string name)
        {
            // Names match without regard to case, as in the product host's late-bound (IDispatch) calls.
            PropertyInfo property = runtime.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && property.CanRead)
                return property.GetValue(runtime, null);
            IResolveDynamicProperty dynamic = runtime as IResolveDynamicProperty;
            if (dynamic != null && dynamic.IsPropertySupported(name))
                return dynamic.GetProperty(name);
            throw new MissingMemberException(runtime.GetType().FullName, name);
        }
    }

    /// <summary>
    /// Calls a callback once for each form that opens while it watches (used to drive editors
    /// from tests and to close them after a delay from the command line).
    /// </summary>
    public class FormWatcher : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 100 };
        private readonly HashSet<Form> _seen = new HashSet<Form>();
        private readonly Action<Form> _onShown;

        private FormWatcher(Action<Form> onShown)
        {
            _onShown = onShown;
            foreach (Form form in Application.OpenForms)
                if (form.Visible)
                    _seen.Add(form);
            _timer.Tick += Tick;
            _timer.Start();
        }

        public static IDisposable Watch(Action<Form> onShown)
        {
            return onShown == null ? (IDisposable)new FormWatcherNone() : new FormWatcher(onShown);
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form form in new List<Form>(ApplicationOpenForms()))
            {
                if (form.Visible && _seen.Add(form))
                    form.BeginInvoke(_onShown, form);
            }
        }

        private static IEnumerable<Form> ApplicationOpenForms()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }

        private class FormWatcherNone : IDisposable
        {
            public void Dispose() { }
        }
    }
}
