// Stand-in for the WiX Burn engine, the native host of 048's managed bootstrapper application.
// It loads the BA through WiX's own BootstrapperApplicationFactory (host section in App.config),
// hands it an engine with the bundle variables, command line and display level, and serves
// Detect / Plan / Apply on its engine thread over the packages of BootstrapperApplicationData.xml.
// Installed products and features are kept in the state files of MsiState, so an install, repair
// or uninstall changes the next detection.
//
//   mono BurnEngine.exe [--setup DIR] [--display full|none|embedded] [-- BA arguments]
//   mono BurnEngine.exe --make-setup DIR --install DIR [--configurator DIR]   (writes a setup folder)
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BurnEngine
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string setup = AppDomain.CurrentDomain.BaseDirectory;
            var display = Display.Full;
            var baArgs = new List<string>();
            if (args.Length > 0 && args[0] == "--make-setup")
            {
                int at(string name) => Array.IndexOf(args, name);
                SetupFolder.Write(Path.GetFullPath(args[1]), Path.GetFullPath(args[at("--install") + 1]), at("--configurator") > 0 ? Path.GetFullPath(args[at("--configurator") + 1]) : null);
                return 0;
            }
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--setup") setup = Path.GetFullPath(args[++i]);
                else if (args[i] == "--display") display = (Display)Enum.Parse(typeof(Display), args[++i], true);
                else if (args[i] == "--") { baArgs.AddRange(System.Linq.Enumerable.Skip(args, i + 1)); break; }
                else baArgs.Add(args[i]);
            }

            var engine = new StandInEngine(BundleData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BootstrapperApplicationData.xml")));
            engine.Variables["WixBundleOriginalSource"] = Path.Combine(setup, "TaskCentre.exe");
            engine.Variables["WixBundleName"] = "TaskCentre";
            engine.Variables["WixBundleLog"] = Path.Combine(MsiState.Root, "bundle.log");
            MsiState.PrepareMachine();

            var command = MakeCommand(LaunchAction.Install, display, string.Join(" ", baArgs.ConvertAll(Quote)));
            var application = new BootstrapperApplicationFactory().Create(engine, ref command);
            engine.Application = application;
            application.OnStartup();
            int exitCode = engine.RunLoop();
            application.OnShutdown();
            return exitCode;
        }

        private static string Quote(string arg) => arg.IndexOf(' ') >= 0 ? "\"" + arg + "\"" : arg;

        /// <summary>
        /// Burn fills the Command struct natively; its fields are private, so they are set here.
        /// </summary>
        public static Command MakeCommand(LaunchAction action, Display display, string commandLine)
        {
            object boxed = new Command();
            void Set(string field, object value) => typeof(Command).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(boxed, value);
            Set("action", action);
            Set("display", display);
            Set("restart", Restart.Never);
            Set("wzCommandLine", commandLine.Length == 0 ? null : commandLine);
            return (Command)boxed;
        }
    }
}
