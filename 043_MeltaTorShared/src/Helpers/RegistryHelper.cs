/*
 * Reads and writes values under HKEY_LOCAL_MACHINE for the product's settings, and records
 * per-add-in configuration state under a Components subkey of MainTCKeyPath. Every method takes a
 * key path relative to LocalMachine. The create methods open an existing key, so a parent key must
 * exist before a value or subkey is written under it.
 */
using System;
using Microsoft.Win32;

using MeltaTor.Shared.Helpers;

namespace MeltaTor.Shared.Helpers
{
    public static class RegistryHelper
    {
    	public const string MainTCKeyPath = @"SOFTWARE\Allador Software\TaskCentre";
        public const string ComponentsKeyName = "Components";
        public const string DefaultSQLTimeout = "DefaultSQLTimeout";
        
        /// <summary>
        /// When set, MarkAddinInRegistry writes only for this add-in unless forced.
        /// </summary>
        public static string SelectedComponentId { get; set; }

		public static string MainTCInstallLocation {
			get {
				// InsDefPath holds a file path, and everything from its last backslash on is
				// dropped, so C:\TC\InsDef.iws becomes C:\TC. The value must contain a backslash.
				string path = ReadRegistryKey(MainTCKeyPath,@"InsDefPath");
				
				if (string.IsNullOrEmpty(path))
				{
					return string.Empty;
				}
				
				// Remove InsDef.iws from path to stay consistent with regInfo.InstallLocation previous behaviour
				return path.Remove(path.LastIndexOf('\\'));
			}
		}   

		/// <summary>
		/// keyPath must already exist, since OpenSubKey returns null for a missing key. The value
		/// under keyName is created or overwritten.
		/// </summary>
		public static void CreateRegistryKey(string keyPath, string keyName, object value, RegistryValueKind valueType = RegistryValueKind.String)
		{
			RegistryKey objKey = Registry.LocalMachine;	
			
	        objKey.OpenSubKey(keyPath, true /* key is writable */);
			
	        objKey.OpenSubKey(keyPath, true).SetValue(keyName, value, valueType);
		}

		/// <summary>
		/// Creates keyName under an existing keyPath; CreateSubKey also opens the subkey if it is
		/// already there.
		/// </summary>
		public static void CreateRegistryKey(string keyPath, string keyName)
		{
			RegistryKey reg = Registry.LocalMachine;
			//Open a subKey as writable
			reg.OpenSubKey(keyPath, true);
			//Create our subkey
			reg.OpenSubKey(keyPath, true).CreateSubKey(keyName);
        }

		public static string ReadRegistryKey(string keyPath, string keyName)
		{
			RegistryKey localMachine = Registry.LocalMachine;
				
			RegistryKey myKey;

			myKey = localMachine.OpenSubKey(keyPath, false);
				
			//Open a subKey as read-only
			myKey = localMachine.OpenSubKey(keyPath, false);
			//If the RegistrySubKey doesn't exist -> (null)
			if(myKey == null) {
				return "";
			}
			object key = myKey.GetValue(keyName); 
				
			// A missing key or value reads as an empty string, and any other value is returned
			// through ToString.
			if(key != null) {
				return key.ToString();
			}
			
			return "";
			}

			/// <summary>
			/// Deletes a value, not a key, and does nothing when the key or the value is absent.
			/// </summary>
			public static void DeleteRegistryKey(string keyPath, string keyName)
			{
				RegistryKey root = Registry.LocalMachine.OpenSubKey(keyPath, true);
				if (root != null)
				{
					// Only delete the key if it exists
					if (RegistryValueExists(keyPath, keyName))
					{
						root.DeleteValue(keyName);
					}
				}
			}
			
			public static void MarkAddinInRegistry(string addinName, object value, bool force, RegistryValueKind valueType = RegistryValueKind.DWord)
	        {
	            if (!string.IsNullOrEmpty(SelectedComponentId) && SelectedComponentId != addinName && !force)
	            {
	                return;
	            }

                // The Components key is created before the add-in key because CreateRegistryKey
                // can only create under an existing key. The result is
                // MainTCKeyPath\Components\<addinName> holding a Configured value.
                if (RegistryKeyExists(string.Format("{0}\\{1}", MainTCKeyPath, ComponentsKeyName)) == false)
                {
                    CreateRegistryKey(MainTCKeyPath, ComponentsKeyName);
                }


                if (RegistryKeyExists(string.Format("{0}\\{1}\\{2}", MainTCKeyPath, ComponentsKeyName, addinName)) == false)
                {
                    CreateRegistryKey(string.Format("{0}\\{1}", MainTCKeyPath, ComponentsKeyName), addinName);
                }

				CreateRegistryKey(string.Format("{0}\\{1}\\{2}", MainTCKeyPath, ComponentsKeyName, addinName), "Configured", value, valueType);
			}

	        public static void MarkAddinInRegistry(string addinName, object value, RegistryValueKind valueType = RegistryValueKind.DWord)
	        {
		        MarkAddinInRegistry(addinName, value, false, valueType);
	        }
		
		public static bool RegistryKeyExists(string keyPath)
		{
			// The key is opened for writing, so this needs write access even though it only tests
			// whether the key is present.
			if (Registry.LocalMachine.OpenSubKey(keyPath, true) != null) {
				return true;
			}
			return false;

		}

		/// <summary>
		/// Determines whether the specified registry valeu exists.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the specified registry valeu exists; otherwise, <c>false</c>.
		/// </returns>
		public static bool RegistryValueExists(string keyPath, string keyName)
		{
			RegistryKey root = Registry.LocalMachine.OpenSubKey(keyPath, true);

			if (root != null)
			{
				string[] valueNames = root.GetValueNames();

				foreach (string valueName in valueNames)
				{
					// Names are compared with ordinal, case-sensitive equality.
					if (valueName == keyName)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
