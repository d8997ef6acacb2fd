/*
 * Resolves the assembly and type names stored in binary-serialised data to types that can be
 * loaded now, for use as a BinaryFormatter binder. Names starting with "System." go straight to
 * Type.GetType. Everything else is loaded by path from the types directory or, for one assembly,
 * from the main application directory, with some assembly names mapped to new file names. Before
 * loading, an AssemblyResolve handler is registered for that directory so dependencies can be
 * found there, and generic types are rebuilt with remapped type arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using FennoRen.Bpa.BpaApi.SystemRegistry.Abstract;

namespace FennoRen.Bpa.BpaApi.Data
{
    internal class TCBinder : SerializationBinder, ITCBinder
    {
        private readonly string _tcTypesDir;
        private readonly IProductSystemRegistryRootKey _productRootKey;
        /// <summary>
        /// Static, shared by every binder instance, and compared case-insensitively. It records
        /// each directory that already has an AssemblyResolve handler, so a handler is added once
        /// per directory rather than on every bind.
        /// </summary>
        private static readonly HashSet<string> _resolveDirs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public TCBinder(string tcTypesDir, IProductSystemRegistryRootKey productRootKey)
        {
            _tcTypesDir = tcTypesDir;
            _productRootKey = productRootKey;
        }

        /// <summary>
        /// Directory part of the OEMEXEPath value under the product's registry root key.
        /// </summary>
        private string GetMainAppPath() => System.IO.Path.GetDirectoryName(_productRootKey.RootKey.GetStringValue("", "OEMEXEPath"));

        /// <summary>
        /// Locate the class needed by deserialisation.
        /// </summary>
        private Type GetUpdatedType(string assemblyName, string typeName)
        {
            Type incomingType = null;
            // AssemblyName parses the full display name. Name is only the simple name, which is
            // what the comparisons below use.
            AssemblyName incomingAssemblyName = new AssemblyName(assemblyName);
            // this assembly changes revisions, so just avoid it
            if (incomingAssemblyName.Name == "iwntypen")
            {
                // Returning null lets BinaryFormatter fall back to loading the type from the
                // stored assembly name itself.
                return null;
            }

            string name = incomingAssemblyName.Name;
            string dllPath = _tcTypesDir;

            if (incomingAssemblyName.Name == "iwitsdk")
            {
                name = "iwitsdkn";
            }
            else if (incomingAssemblyName.Name == "iwctllib")
            {
                name = "iwctllbn";
            }
            else if (incomingAssemblyName.Name == "iwntypes")
            {
                // Only this assembly is loaded from the main application directory, and its type
                // names also have their namespace prefix replaced before lookup.
                string mainAppPath = GetMainAppPath();
                dllPath = mainAppPath;
                name = "iwntypen";
                typeName = typeName.Replace("RALVANO.Types", "FennoRen.Bpa.BpaApi.NativeStructures.IWNTYPENLib");
            }
            lock (_resolveDirs)
            {
                // HashSet.Add returns false for a directory already seen, so repeated binds do not
                // stack handlers. A null directory is recorded as an empty string, and the lock
                // guards the shared static set.
                if (_resolveDirs.Add(dllPath ?? string.Empty))
                {
                    AppDomain.CurrentDomain.AssemblyResolve += delegate (object sender, ResolveEventArgs args)
                    {
                        // The handler captures dllPath and looks there for the requested simple
                        // name plus ".dll". It returns null when the file is absent, so other
                        // handlers or the default failure still apply.
                        string path = Path.Combine(dllPath, new AssemblyName(args.Name).Name + ".dll");
                        if (File.Exists(path))
                        {
                            return Assembly.LoadFrom(path);
                        }

                        return null;
                    };
                }
            }
            // For example, the name iwitsdkn becomes iwitsdkn.dll in the types directory. LoadFrom
            // throws if the file is missing.
            Assembly a = Assembly.LoadFrom(Path.Combine(dllPath, Path.ChangeExtension(name, "dll")));

            // GetType returns null when the type is not in that assembly, and that null is passed
            // back to the formatter.
            incomingType = a.GetType(typeName);

            if (incomingType != null && incomingType.IsGenericType)
            {
                incomingType = HandleGenericType(incomingType);
            }

            return incomingType;
        }

        /// <summary>
        /// Rebuilds a constructed generic type one argument at a time, recursing into nested
        /// generics. Each plain argument from any assembly other than iwntypen is remapped through
        /// GetUpdatedType and kept as it was when that returns null.
        /// </summary>
        private Type HandleGenericType(Type type)
        {
            var genericArguments = type.GetGenericArguments();
            for (int i = 0; i < genericArguments.Length; i++)
            {
                if (genericArguments[i].IsGenericType)
                {
                    genericArguments[i] = HandleGenericType(genericArguments[i]);
                }
                else
                {
                    var argAssemblyName = genericArguments[i].Assembly.GetName();
                    // this assembly doesn't get its name changed!
                    if (argAssemblyName.Name != "iwntypen")
                    {
                        Type updatedArgType = GetUpdatedType(genericArguments[i].Assembly.FullName, genericArguments[i].FullName);
                        if (updatedArgType != null)
                        {
                            genericArguments[i] = updatedArgType;
                        }
                    }
                }

            }

            // MakeGenericType closes the original definition over the remapped arguments.
            var genericDef = type.GetGenericTypeDefinition();
            return genericDef.MakeGenericType(genericArguments);
        }

        /// <summary>
        /// bind the entry data read to the actual class.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName.StartsWith("System."))
            {
                return Type.GetType(typeName);
            }

            return GetUpdatedType(assemblyName, typeName);
        }
    }
}
