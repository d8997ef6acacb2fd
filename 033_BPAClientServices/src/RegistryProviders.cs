/*
 * Enumerates provider entries stored as subkeys under a path in the local machine registry,
 * yielding one ProviderRegistryData for each subkey that opens. The method is an iterator, so the
 * registry is opened only when enumeration starts. The keys stay open until enumeration ends or
 * the enumerator is disposed.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace BPAClientServices
{
    public class RegistryProviders : IRegistryProviders
    {
        public IEnumerable<ProviderRegistryData> Enumerate(string path)
        {
            // The path is appended beneath a fixed software key. A missing key yields an empty
            // sequence rather than an error.
            using (RegistryKey regTools = Registry.LocalMachine.OpenSubKey($@"Software\Allador Software\TaskCentre\{path}"))
            {
                //if the Tools key does not exist, return an empty enumeration
                if (regTools == null)
                {
                    yield break;
                }

                // loop subkeys
                foreach (var subkeyName in regTools.GetSubKeyNames())
                {
                    using (RegistryKey regTool = regTools.OpenSubKey(subkeyName, false))
                    {
                        // A subkey deleted between listing and opening comes back null and is
                        // skipped.
                        if (regTool == null)
                        {
                            continue;
                        }

                        // Each value is cast to string, so a value stored with a non-string
                        // registry type throws InvalidCastException and ends the enumeration.
                        var strConfigCLSID = (string)regTool.GetValue("ProviderConfigCLSID");
                        var strGlobalCLSID = (string)regTool.GetValue("ProviderGlobalCLSID");
                        var strRuntimeCLSID = (string)regTool.GetValue("ProviderRunTimeCLSID");
                        var strUserCLSID = (string)regTool.GetValue("ProviderUserCLSID");
                        var displayName = (string)regTool.GetValue("DisplayName");

                        // Absent or empty CLSID values become Guid.Empty, while a present value
                        // that is not a GUID makes Guid.Parse throw FormatException. The arguments
                        // follow the constructor order: global, config, runtime, user.
                        ProviderRegistryData myToolRegistryData =
                            new ProviderRegistryData(displayName
                            , string.IsNullOrEmpty(strGlobalCLSID) ? Guid.Empty : Guid.Parse(strGlobalCLSID)
                            , string.IsNullOrEmpty(strConfigCLSID) ? Guid.Empty : Guid.Parse(strConfigCLSID)
                            , string.IsNullOrEmpty(strRuntimeCLSID) ? Guid.Empty : Guid.Parse(strRuntimeCLSID)
                            , string.IsNullOrEmpty(strUserCLSID) ? Guid.Empty : Guid.Parse(strUserCLSID));

                        yield return myToolRegistryData;
                    }
                }
            }
        }
    }
}
