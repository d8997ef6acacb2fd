/*
 * Reads and writes values under one registry key, given as a root key plus a subkey path; the
 * constructor creates that path if it is missing. Every operation reopens the key and disposes it
 * afterwards, so no handle is held between calls. OpenByPath returns a new instance for a nested
 * path under the same root.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace BPAClientServices.Storage
{
    public class DsRegistry : IDsRegistry
    {
        private readonly RegistryKey _rootKey;
        private readonly string _rootKeyPath;

        public DsRegistry(RegistryKey rootKey, string rootPath)
        {
            _rootKey = rootKey;
            _rootKeyPath = rootPath;

            using (RegistryKey key = _rootKey.OpenSubKey(_rootKeyPath))
            {
                if (key == null)
                    _rootKey.CreateSubKey(rootPath);
            }
        }

        /// <summary>
        /// The path is used as a value name directly under the root path, not as a subkey; a
        /// missing value gives null.
        /// </summary>
        public object GetValueByPath(string path)
        {
            using (RegistryKey key = _rootKey.OpenSubKey(_rootKeyPath))
            {
                return key.GetValue(path);
            }
        }

        /// <summary>
        /// Runs lazily as an iterator. The keys are opened only when enumeration starts and stay
        /// open until it ends, and a missing subkey yields nothing.
        /// </summary>
        public IEnumerable<object> GetValuesByPath(string path)
        {
            using (RegistryKey key = _rootKey.OpenSubKey(_rootKeyPath))
            {
                using (RegistryKey subKey = key.OpenSubKey(path))
                {
                    if (subKey == null)
                        yield break;
                    foreach (string valueName in subKey.GetValueNames())
                        yield return subKey.GetValue(valueName);
                }
            }
        }

        public IDsRegistry OpenByPath(string path)
        {
            // Path.Combine joins with a backslash on Windows; for example, "A\B" and "C" give
            // "A\B\C".
            return new DsRegistry(_rootKey, Path.Combine(_rootKeyPath, path));
        }

        public void SetValueByID(int id, object value)
        {
            throw new System.NotImplementedException();
        }

        public void SetValue(string valueName, object value)
        {
            using (RegistryKey key = _rootKey.OpenSubKey(_rootKeyPath, true))
            {
                // The key is opened writable, and SetValue picks the registry value kind from the
                // value's runtime type.
                key.SetValue(valueName, value);
            }
        }

        public void RemoveValue(string value)
        {
            using (RegistryKey key = _rootKey.OpenSubKey(_rootKeyPath, true))
            {
                // Passing false makes a missing value be ignored rather than raise an error.
                key.DeleteValue(value, false);
            }
        }

        /// <summary>
        /// Deletes the first value whose text equals the given string. The writable key is closed
        /// before RemoveValue reopens it to delete.
        /// </summary>
        public void RemoveByActualValue(string value)
        {
            string valueName = string.Empty;

            using (RegistryKey key = _rootKey.OpenSubKey(_rootKeyPath, true))
            {
                foreach (string name in key.GetValueNames())
                {
                    if (key.GetValue(name).ToString() == value)
                    {
                        valueName = name;
                        break;
                    }
                }
            }

            RemoveValue(valueName);
        }
    }
}
