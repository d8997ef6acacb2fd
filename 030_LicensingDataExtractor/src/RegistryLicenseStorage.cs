/*
 * Implements license storage on a key under HKEY_LOCAL_MACHINE, with a per-instance dictionary
 * holding values saved only in memory. Both constructors create the root key if it is missing.
 * Each method reopens the key and disposes it afterwards. GetValue falls back to the dictionary,
 * while GetByteValue reads only the registry.
 */
using Microsoft.Win32;
using System.Collections.Generic;

namespace LicensingDataExtractor
{
    public class RegistryLicenseStorage : ILicenseStorage
    {
        /// <summary>
        /// Default root under HKEY_LOCAL_MACHINE; the string constructor replaces it.
        /// </summary>
        private string _registryRoot = @"Software\Allador Software\TaskCentre";

        /// <summary>
        /// Holds SaveInMemory values for this instance only; they are never written to the
        /// registry.
        /// </summary>
        Dictionary<string, string> _inmemoryStorage = new Dictionary<string, string>();

        public RegistryLicenseStorage()
        {
            CreateRootKeyIfNotExists();
        }

        private void CreateRootKeyIfNotExists()
        {
            // Task Centre installations should have created this key already, but if it doesn't
            // exist this will create it
            var rootKey = Registry.LocalMachine.OpenSubKey(_registryRoot
                , true
                //// writable
            );
            // OpenSubKey returns null for a missing key, which triggers its creation; an existing
            // key is opened only to test for it and is then disposed.
            if (rootKey == null)
            {
                Registry.LocalMachine.CreateSubKey(_registryRoot);
            }
            else
            {
                rootKey.Dispose();
            }
        }

        public RegistryLicenseStorage(string root)
        {
            _registryRoot = root;
            CreateRootKeyIfNotExists();
        }

        public void Save(string name, string value)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(_registryRoot
                , true
                //// writable
            ))
            {
                // A string is written as a registry string value, overwriting any existing value
                // of that name.
                key.SetValue(name, value);
            }
        }

        public void Save(string name, byte[] value)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(_registryRoot
                , true
                //// writable
            ))
            {
                key.SetValue(name, value, RegistryValueKind.Binary);
            }
        }

        /// <summary>
        /// Writes under whatever HKEY_LOCAL_MACHINE subkey path names, not the configured root.
        /// </summary>
        public void Save(string path, string name, string value)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(path
                , true
                //// writable
            ))
            {
                key.SetValue(name, value);
            }
        }

        public void SaveInMemory(string name, string value)
        {
            // Indexer assignment replaces an earlier value with the same name instead of throwing.
            _inmemoryStorage[name] = value;
        }

        public string GetValue(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(_registryRoot
                , true
                //// writable
                ))
            {
                if (key != null)
                {
                    var obj = key.GetValue(name, null);
                    // Registry wins: an in-memory value is returned only when the registry holds
                    // nothing under that name.
                    if (obj == null)
                    {
                        if (_inmemoryStorage.ContainsKey(name))
                            return _inmemoryStorage[name];
                    }
                    else
                    {
                        return obj.ToString();
                    }
                }
            }
            // Null when the root key is missing or neither source has the name.
            return null;
        }

        public byte[] GetByteValue(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(_registryRoot
                , true
                //// writable
                ))
            {
                if (key != null)
                {
                    var obj = key.GetValue(name, null);
                    if (obj == null)
                    {
                        return null;
                    }
                    else
                    {
                        // The cast throws InvalidCastException if the stored value is not binary,
                        // for example a string written by Save(name, string).
                        return (byte[])obj;
                    }
                }
            }
            return null;
        }
    }
}
