using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Bootstrappers
{
    /// <summary>
    /// Thin virtual layer over the engine so callers can be substituted; every member assumes
    /// WiXEngine has been set.
    /// </summary>
    public class EngineWrapper
    {
        private Engine _wixEngine;

        public Engine WiXEngine { get { return _wixEngine; } set { _wixEngine = value; } }

        public virtual void Log(LogLevel level, string msg)
        {
            _wixEngine.Log(level, msg);
        }

        public virtual void Detect()
        {
            _wixEngine.Detect();
        }

        public virtual void Plan(LaunchAction action)
        {
            _wixEngine.Plan(action);
        }

        public virtual void Apply(IntPtr ptr)
        {
            _wixEngine.Apply(ptr);
        }

        public virtual void SetStringVariable(string name, string value)
        {
            // A null value clears the variable; Mono's marshaller rejects null where .NET passes
            // a null pointer, and an empty value reads the same to the engine and MSI.
            _wixEngine.StringVariables[name] = value ?? string.Empty;
        }

        public virtual string GetStringVariable(string name)
        {
            // Reading a variable the engine does not define is left to the engine's indexer.
            return _wixEngine.StringVariables[name];
        }

        public virtual void Quit(int exitCode)
        {
            _wixEngine.Quit(exitCode);
        }

    }
}
