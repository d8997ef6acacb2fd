/*
 * Holds process-wide installation and licensing state that Initialize fills: the OEM executable
 * path read from the registry, the install folder derived from it, a product key fetched from a
 * native library, the four codes decoded from that key by a second native call, and the install
 * definition file path. The public properties only return these static fields, so they read null
 * or zero until Initialize has run. The class also offers helpers that read, write and delete
 * values under one HKLM subkey, a native server connectivity check, help launching that falls back
 * from the shell to iexplore.exe, and storing a chosen culture in the registry.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MeltaTor.Shared.ExceptionClasses;
#pragma warning disable CS1570 // XML comment has badly formed XML

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Summary description for TaskCentreHelper.
    /// </summary>
    public static class TaskCentreHelper
    {
        #region Consts/private members
        /// <summary>
        /// Subkey of HKEY_LOCAL_MACHINE that every registry read, write and delete in this class
        /// opens.
        /// </summary>
        private const string TASKCENTRE_KEY = "SOFTWARE\\Allador Software\\TaskCentre";

        /// <summary>
        /// Native check taking ANSI strings; CheckTCServerConnectivity treats a return value of 0
        /// as success.
        /// </summary>
        [DllImport("iwinstag.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int CheckConnectivity(
            [MarshalAs(UnmanagedType.LPStr), In] string pszServerName,
            [MarshalAs(UnmanagedType.LPStr), In] string pszUserName,
            [MarshalAs(UnmanagedType.LPStr), In] string pszPassword);

        /// <summary>
        /// With PreserveSig false, the native function returns an HRESULT, and the marshaller turns
        /// a failure HRESULT into a thrown exception, which getProductKey catches and wraps.
        /// </summary>
        [DllImport("iwinstall.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
        internal extern static void GetPrevLicenseKey2(
            [MarshalAs(UnmanagedType.BStr)] out string key);

        /// <summary>
        /// Returns 0 when the key decodes, and fills the four codes; any other value is a failure
        /// status that getProductKeyDetails maps to an exception.
        /// </summary>
        [DllImport("iwinstall.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        private extern static int DecodeLK(string key, out int keyType, out int OEMCode, out int editionCode, out int evalCode);

        /// <summary>
        /// The one DecodeLK status that is reported as an expired key rather than as a generic
        /// decode failure.
        /// </summary>
        const int SL_E_KEYALREADYTERMINATED_CODE = 4505;


        private static string     _installPath;
        private static string     _OEMExe;
        private static string     _productKey;
        private static string     _insDefFilePath;
        private static string     _helpPath;
        private static int        _keyType;
        private static int        _OEMCode;
        private static int        _editionCode;
        private static int        _evalCode;
        
        #endregion Consts/private members


        /// <summary>
        /// Order matters here. The install folder and the fallback insdef path both derive from the
        /// OEM executable path, so a missing OEMEXEPath value throws RegistryValueNotFoundException
        /// before any later field is set. basicData only relaxes the decode step.
        /// </summary>
        public static void Initialize(bool basicData) //Init TC globals
        {
            _OEMExe      = getOEMExe();

            _installPath = Path.GetDirectoryName(_OEMExe);

            _helpPath = "www.help-portal.example/help/content/";
            // Called outside the try below, so a failure to fetch the key throws BaseCoreException
            // whatever basicData is.
            _productKey  = getProductKey();
            
            try
            {
                getProductKeyDetails(_productKey, out _keyType, out _OEMCode, out _editionCode, out _evalCode);
            }
            catch (Exception)
            {
                // With basicData true, a decode failure or expired key is swallowed and
                // initialization continues without valid key codes.
                if (!basicData)
                {
                    throw;
                }
            }
            try
            {
                _insDefFilePath = TaskCentreHelper.GetRegString("InsDefPath");
            }
            catch (Exception ex)
            {
                TraceHelper.Warning("InsDefPath not found. InstallPath is used instead. Error: " + ex.ToString());
                // A missing InsDefPath value is not fatal: the file is taken to sit next to the
                // OEM executable, so an OEMEXEPath of C:\App\tc.exe gives C:\App\insdef.dat.
                _insDefFilePath = Path.Combine(_installPath, "insdef.dat");
            }
        }

        public static string ProductKey         { get { return _productKey; } }
        public static string InstallPath        { get { return _installPath; } }
        public static string InsDefFilePath     { get { return _insDefFilePath; } }
        public static string OEMExe             { get { return _OEMExe; } }
        public static int    OEMCode            { get { return _OEMCode; } }
        public static int    EditionCode        { get { return _editionCode; } } 
        public static int    EvalCode           { get { return _evalCode; } } 
        public static string HelpPath           { get { return _helpPath; } }
        
        /// <summary>
        /// Matches only the exact form AGENT followed by eight digits, case-sensitively:
        /// AGENT00001234 matches, while agent00001234 and AGENT1234 do not. Null or empty input
        /// returns false before the regex runs.
        /// </summary>
        public static bool   IsAgentUserName(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }
            return Regex.IsMatch(userName, @"^AGENT\d{8}$");
        }
	
        /// <summary>
        /// Returns true only when the native check returns 0. A COMException is traced and reported
        /// as false; other exceptions, such as a failure to load the native library, reach the
        /// caller.
        /// </summary>
        public static bool CheckTCServerConnectivity(string serverName, string userName, string password)
        {
            try
            {
                return CheckConnectivity(serverName, userName, password) == 0;
            }
            catch (COMException e)
            {
                TraceHelper.Debug("GetAgentDataFromRegistry failed:" + e);
                return false;
            }
        }

        public static void LaunchHelp(string fullPath)
        {
            string helpUrl = "http://" + fullPath;
            helpUrl = new Uri(helpUrl,UriKind.Absolute).ToString();

            TraceHelper.Debug("Opening help: " + helpUrl);
            try
            {
                Process.Start(helpUrl);
            }
            catch(System.ComponentModel.Win32Exception e)
            {
                // Only this Win32 error code triggers the retry with iexplore.exe; any other error
                // is shown to the user.
                if (e.ErrorCode == -2147467259)
                {
                    runHelpWithIE(helpUrl);
                }
                else
                {
                    MessageBox.Show(e.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Launches iexplore.exe by its bare name. A FileNotFoundException moves on to the App
        /// Paths registry lookup, and any other failure is shown in a message box.
        /// </summary>
        private static void runHelpWithIE(string helpUrl)
        {
            try
            {
                Process.Start("iexplore.exe", helpUrl);
            }
            catch (FileNotFoundException)
            {
                runHelpWithIEFromRegistry(helpUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Uses the unnamed default value of the App Paths entry as the browser path, or the bare
        /// name when the entry is absent. Every failure, including an entry without a default
        /// value, ends in a message box.
        /// </summary>
        private static void runHelpWithIEFromRegistry(string helpUrl)
        {
            try
            {
                string path = string.Empty;
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE"))
                {
                    if (key != null)
                    {
                        path = key.GetValue("").ToString();
                    }
                    else
                    {
                        path = "iexplore.exe";
                    }
                }
                Process.Start(path, helpUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        #region private methods

        /// <summary>
        /// Returns defaultValue when the value is absent. Convert.ToString maps a null default to
        /// an empty string, and non-string values such as a DWORD come back as text.
        /// </summary>
        public static string GetRegString(string name,string defaultValue)
        {
            return Convert.ToString(getTCRegValue(name,defaultValue));
        }
        public static string GetRegString(string name)
        {
            return Convert.ToString(getTCRegValue(name));
        }
        /// <summary>
        /// Converts whatever was stored: a DWORD passes through, a numeric string such as "12"
        /// parses to 12, and other text throws FormatException.
        /// </summary>
        public static int GetRegInt(string name)
        {
            return Convert.ToInt32(getTCRegValue(name));
        }
        /// <summary>
        /// Opens the subkey for writing. RegistryKey.SetValue picks the registry kind from the
        /// runtime type, so an int is stored as a DWORD and a string as text. The key is closed
        /// even when the write throws.
        /// </summary>
        public static void SetRegValue<TValue>(string name, TValue value)
        {
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(TASKCENTRE_KEY, true);
            try
            {
                reg.SetValue(name, value);
            }
            finally
            {
                if (reg != null)
                    reg.Close();
            }
        }

        /// <summary>
        /// Passing false means a value that does not exist is ignored instead of throwing.
        /// </summary>
        public static void RemoveRegValue(string name)
        {
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(TASKCENTRE_KEY, true);
            try
            {
                reg.DeleteValue(name, false);
            }
            finally
            {
                if (reg != null)
                    reg.Close();
            }
        }
        /// <summary>
        /// Writes two values for the same choice; for the neutral German culture these are LCID 7
        /// and the code deu.
        /// </summary>
        public static void SetCulture(CultureInfo culture)
        {
            SetRegValue("AdminCulture", culture.LCID);
            SetRegValue("LangCode", culture.ThreeLetterISOLanguageName.ToLower());
        }
        /// <summary>
        /// Searches only neutral cultures, compares case-sensitively and takes the first match, so
        /// "fra" selects French while "FRA" finds nothing. An unmatched name is traced and leaves
        /// the registry untouched.
        /// </summary>
        public static void SetLanguage(string threeLetterIsoLanguageName)
        {
            var findResult = new List<CultureInfo>(CultureInfo.GetCultures(CultureTypes.NeutralCultures)).Find(e => e.ThreeLetterISOLanguageName == threeLetterIsoLanguageName);
            if (findResult == null)
            {
                TraceHelper.Debug(string.Format("Tryied to set unsupported language: {0}", threeLetterIsoLanguageName));
                return;
            }
            SetCulture(findResult);

        }

        private static string getOEMExe()
        {
            return GetRegString("OEMEXEPath");
        }
        /// <summary>
        /// Any failure of the native call, including a failure HRESULT, is logged and rethrown as
        /// BaseCoreException with resource 604.
        /// </summary>
        private static string getProductKey()
        {
            try
            {
                var key = String.Empty;
                
                GetPrevLicenseKey2(out key);
                return key;
            }
            catch (Exception ex)
            { 
                TraceHelper.Error(ex.ToString());

                throw new BaseCoreException(ex, 604, "<Cannot retrive the product key>"); 
            }
        }
        /// <summary>
        /// A nonzero status becomes a BaseCoreException: SL_E_KEYALREADYTERMINATED_CODE maps to
        /// resource 639, and every other status to resource 605. Status 0 returns with the codes as
        /// the native call filled them.
        /// </summary>
        private static void getProductKeyDetails(string productKey, out int keyType, out int OEMCode, out int editionCode, out int evalCode)
        {
            int result = DecodeLK( productKey, out keyType, out OEMCode, out editionCode, out evalCode);
            if (result != 0)
            {
                TraceHelper.Debug(string.Format("DecodeLK failed, result: ->{0}<-", result));
                if (result == SL_E_KEYALREADYTERMINATED_CODE)
                {
                    throw new BaseCoreException(639, "<License Key Expired>");
                }
                else
                {
                    throw new BaseCoreException(605, "<Cannot decode the product key>");
                }
            }
        }
        /// <summary>
        /// Retrives a value from HKEY_LOCAL_MACHINE\SOFTWARE\Allador Software\TaskCentre
        /// </summary>
        /// <param name="valueName">the value to retrive</param>
        /// <returns>the valueName value</returns>
        /// <exception cref="RegistryValueNotFoundException">Value not found</exception>
        private static object getTCRegValue(string valueName)
        {
            // Opens the key read-only. A missing value is logged and turned into
            // RegistryValueNotFoundException, and the key is closed in finally either way.
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(TASKCENTRE_KEY);
            try
            {

                object val = reg.GetValue(valueName);
                if (val == null)
                {
                    TraceHelper.Warning(valueName + " doesn't exist");
                    throw new RegistryValueNotFoundException(valueName);
                }
                return val;
            }
            finally
            {
                if (reg != null)
                    reg.Close();
            }
        }


        /// <summary>
        /// Retrives a value from HKEY_LOCAL_MACHINE\SOFTWARE\Allador Software\TaskCentre
        /// </summary>
        /// <param name="valueName">the value to retrive</param>
        /// <param name="defaultValue">the defult value in case the value wasn't found</param>
        /// <returns>the valueName value</returns>
        private static object getTCRegValue(string valueName, object defaultValue)
        {
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(TASKCENTRE_KEY);
            try
            {

                // Never throws for an absent value; the caller receives defaultValue instead.
                object val = reg.GetValue(valueName, defaultValue);
                if (val == null)
                {
                    val = defaultValue;
                }
                return val;
            }
            finally
            {
                if (reg != null)
                    reg.Close();
            }
        }
        #endregion private methods
    }

}
