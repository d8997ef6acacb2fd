/*
 * Scans a folder for .dll files in name order and loads those that reference the shared assembly.
 * From each, it creates every exported concrete IConfigurationComponent through its public
 * parameterless constructor and passes it to ComponentInstanceInitializedEvent. Subscribe before
 * calling LoadComponents, because components are handed out only as they are created. Every
 * failure goes through failed, which traces it and either throws or records it on the current
 * initialisation runtime, so by default one bad add-in does not stop the rest.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.HostApp.Internals
{
    /// <summary>
    /// Finds the add-ins: every assembly beside the executable that references MeltaTor.Shared is
    /// loaded, and each public, non-abstract IConfigurationComponent with a parameterless
    /// constructor in it is created and handed out through ComponentInstanceInitializedEvent.
    /// Failures are collected into the initialisation's message, or rethrown when asked to.
    /// </summary>
    internal class AddInsLoader
    {
        private const string SharedAssemblyName = "MeltaTor.Shared";

        public AddInsLoader()
        {
            // Defaults to the executable's folder; set AddInsFolder before LoadComponents to scan
            // elsewhere.
            AddInsFolder = AppDomain.CurrentDomain.BaseDirectory;
        }

        public bool RethrowExceptions { get; set; }

        public string AddInsFolder { get; set; }

        public event Proc<IConfigurationComponent> ComponentInstanceInitializedEvent;

        public void LoadComponents()
        {
            // Ordinal, case-insensitive sorting gives the same load order on every run.
            foreach (string file in Directory.GetFiles(AddInsFolder, "*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                Assembly assembly;
                try
                {
                    AssemblyName name = AssemblyName.GetAssemblyName(file);
                    // The shared assembly itself is skipped before it is loaded.
                    if (name.Name == SharedAssemblyName)
                    {
                        continue;
                    }
                    assembly = Assembly.LoadFrom(file);
                    // An assembly that does not reference the shared assembly is skipped after it
                    // has already been loaded.
                    if (!assembly.GetReferencedAssemblies().Any(r => r.Name == SharedAssemblyName))
                    {
                        continue;
                    }
                }
                catch (BadImageFormatException)
                {
                    // A native library beside the exe.
                    continue;
                }
                catch (Exception exception)
                {
                    failed(Path.GetFileName(file), exception);
                    continue;
                }
                loadAssembly(assembly);
            }
        }

        private void loadAssembly(Assembly assembly)
        {
            Type[] types;
            try
            {
                // If the exported types cannot be listed, the whole assembly is reported once and
                // skipped.
                types = assembly.GetExportedTypes();
            }
            catch (Exception exception)
            {
                failed(assembly.GetName().Name, exception);
                return;
            }
            foreach (Type type in types)
            {
                // Only concrete, closed classes that implement IConfigurationComponent and have a
                // public parameterless constructor are kept. An abstract base, or a class whose
                // constructor needs arguments, is skipped silently.
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters
                    || !typeof(IConfigurationComponent).IsAssignableFrom(type)
                    || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                IConfigurationComponent component;
                try
                {
                    component = (IConfigurationComponent)Activator.CreateInstance(type);
                }
                catch (Exception exception)
                {
                    // Constructor exceptions arrive wrapped in a TargetInvocationException, so the
                    // inner one is reported to name the real cause.
                    failed(type.FullName, exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception);
                    continue;
                }
                TraceHelper.Debug($"Add-in component loaded: {type.FullName} ({assembly.Location})");
                // With no subscriber, the component is created and then dropped.
                ComponentInstanceInitializedEvent?.Invoke(component);
            }
        }

        private void failed(string what, Exception exception)
        {
            TraceHelper.Error($"Add-in {what} failed to load: {exception}");
            // This is thrown from inside the callers' catch blocks, so it ends LoadComponents at
            // the first failure.
            if (RethrowExceptions)
            {
                throw new ApplicationException($"Add-in {what} failed to load: {exception.Message}", exception);
            }
            // Without a current runtime, the failure is only traced.
            InitializationHostRuntime.Current?.AddError($"The add-in {what} could not be loaded: {exception.Message}");
        }
    }
}
