// Tool host stand-in: command line. See docs/readme/toolhost.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using RALVANO.StrongTypes;

namespace ToolHost
{
    public static class Program
    {
        private const string Usage =
@"ToolHost <command> <tool.dll> [options]
commands:
  info      category, positions and icons of the tool (ToolGlobal)
  global    open the global settings editor (connections); saves the global entry
  edit      open the step editor of --step; on OK saves the step
  outputs   list what the step exposes (GetOutputs)
  run       run --step and print its outputs
  fields    list the field names of the global entry and of --step
options:
  --store <file>               store file of global and step entries (default: <tool>.store)
  --step <name>                step name (default: Step1)
  --new                        edit: the step is new
  --source <step>:<prop>=<xsd> edit: an XmlData source with the schema in file <xsd> (repeatable)
  --input <prop>=<xml file>    run: set property <prop> to an XmlData object of the file (repeatable)
  --set <prop>=<text>          run: set property <prop> to the text (repeatable)
  --var <name>=<value>         run: task variable for {=Variables(""name"")} (repeatable)
  --gvar <name>=<value>        run: global variable for {=System.Variables(""name"")} (repeatable)
  --auto-close <seconds>       global/edit: close the editor (Cancel) after the delay";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            string command = args[0];
            string toolPath = args[1];
            string storePath = Path.ChangeExtension(toolPath, ".store");
            string stepName = "Step1";
            bool newStep = false;
            int autoClose = 0;
            MappableObjects sources = new MappableObjects();
            Dictionary<string, object> properties = new Dictionary<string, object>();
            Dictionary<string, string> vars = new Dictionary<string, string>();
            Dictionary<string, string> gvars = new Dictionary<string, string>();

            for (int i = 2; i < args.Length; i++)
            {
                string option = args[i];
                Func<string> next = () => { if (++i >= args.Length) throw new ArgumentException(option + " needs a value"); return args[i]; };
                switch (option)
                {
                    case "--store": storePath = next(); break;
                    case "--step": stepName = next(); break;
                    case "--new": newStep = true; break;
                    case "--auto-close": autoClose = int.Parse(next()); break;
                    case "--source":
                        {
                            string value = next();
                            string[] parts = Split(value);
                            int colon = parts[0].IndexOf(':');
                            string step = colon < 0 ? parts[0] : parts[0].Substring(0, colon);
                            string prop = colon < 0 ? "OutputData" : parts[0].Substring(colon + 1);
                            sources.Add(new MappableObject(step, prop, File.ReadAllText(parts[1]), ObjectType.ProgramVariable));
                            break;
                        }
                    case "--input": { string[] p = Split(next()); properties[p[0]] = new XmlDataObject(File.ReadAllText(p[1])); break; }
                    case "--set": { string[] p = Split(next()); properties[p[0]] = p[1]; break; }
                    case "--var": { string[] p = Split(next()); vars[p[0]] = p[1]; break; }
                    case "--gvar": { string[] p = Split(next()); gvars[p[0]] = p[1]; break; }
                    default:
                        Console.Error.WriteLine("unknown option " + option);
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }

            Application.EnableVisualStyles();
            ToolSession session = new ToolSession(toolPath, storePath);
            Action<Form> closer = null;
            if (autoClose > 0)
            {
                closer = form =>
                {
                    Console.WriteLine("editor shown: " + form.GetType().FullName + " \"" + form.Text + "\"");
                    Timer t = new Timer { Interval = autoClose * 1000 };
                    t.Tick += (s, e) => { t.Stop(); form.DialogResult = DialogResult.Cancel; form.Close(); };
                    t.Start();
                };
            }
            else
            {
                closer = form => Console.WriteLine("editor shown: " + form.GetType().FullName + " \"" + form.Text + "\"");
            }

            // The product's tool stub lets a tool be configured or run only when the tool names its
            // licence key type (ILicenseInformation) and that type resolves to an installed licence
            // key. This stand-in has no licence keys, so it refuses as the tool stub does for a tool
            // with no key. The tests drive ToolSession behind this check.
            if (command == "global" || command == "edit" || command == "run")
            {
                ILicenseInformation licence = session.Global as ILicenseInformation;
                Console.Error.WriteLine(licence != null
                    ? "tool not licensed: no licence key of type " + licence.GetLicenseKeyTypeCode()
                    : "tool not licensed: the tool names no licence key type");
                return 3;
            }

            switch (command)
            {
                case "info":
                    Console.Write(session.Describe());
                    return 0;
                case "global":
                    session.ShowGlobalSettingsEditor(closer);
                    Console.WriteLine("global settings saved to " + storePath);
                    return 0;
                case "edit":
                    {
                        DialogResult result = session.EditStep(stepName, newStep, sources, closer);
                        Console.WriteLine("step editor closed: " + result);
                        return 0;
                    }
                case "outputs":
                    {
                        ExposedObjectsList objects;
                        ExposedPropertiesList props;
                        session.GetOutputs(stepName, out objects, out props);
                        foreach (KeyValuePair<string, string> o in objects.Objects)
                            Console.WriteLine("object " + o.Key + " (" + o.Value + ")");
                        foreach (string p in props.Properties)
                            Console.WriteLine("property " + p);
                        return 0;
                    }
                case "fields":
                    Console.WriteLine("global: " + string.Join(", ", session.GlobalEntry.FieldNames));
                    Console.WriteLine("step " + stepName + ": " + string.Join(", ", session.StepEntry(stepName).FieldNames));
                    return 0;
                case "run":
                    {
                        RunResult result = session.Run(stepName, properties, vars, gvars, Console.Out);
                        foreach (KeyValuePair<string, string> output in result.Outputs)
                            Console.WriteLine("output " + output.Key + ": " + output.Value);
                        Console.WriteLine("status: " + result.Status + " (" + result.Progress + "), success " + result.SuccessCount + ", failure " + result.FailureCount);
                        if (result.Error != null)
                        {
                            Console.WriteLine("step failed: " + result.Error.Message);
                            return 1;
                        }
                        return 0;
                    }
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
        }

        private static string[] Split(string nameValue)
        {
            int eq = nameValue.IndexOf('=');
            if (eq < 0)
                throw new ArgumentException("expected name=value: " + nameValue);
            return new[] { nameValue.Substring(0, eq), nameValue.Substring(eq + 1) };
        }
    }
}
