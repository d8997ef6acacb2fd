using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Policies
{
    /// <summary>
    /// Passes when the entered key decodes and the native library returns edition data for the
    /// configured OEM code.
    /// </summary>
    class InvalidOEMPolicy : Policy
    {
        /// <summary>
        /// Uses ANSI strings and cdecl. Each StringBuilder is an output buffer whose capacity the
        /// caller sets, and the native code writes into it.
        /// </summary>
        [DllImport("iwinstall.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        static extern int GetEditionInf(int dwOEMCode, //[in] OEM code: TaskCentre OEM ID.
           int dwReserved, //[in] Must be 0
           [In] string lpszOEMEXE, //[in[ OEM EXE name - optional
           [Out] StringBuilder lpszProdNameClient, //[Out] Product client edition displayed on About box 
           [Out] StringBuilder lpszProdNameServer,//[Out] Product server edition displayed on About box 
           out int pdwOperatingSystems, //[Out] Client operating system code - combination of OS_ codes 
           out int pbLocalIPOnly,  //[Out] Local procedures restriction code 
           out int pdwMinPasswordLength, //[Out] Minimum password code length 
           out int pdwMaxProcessors,//[Out] Maximum number of processors 
            [Out] StringBuilder lpszURL, //[Out] URL string for product Web site 
           [Out] StringBuilder lpszReadMeFile, //[Out] ReadMe file name 
          [Out] StringBuilder lpszLicenseFile,//[Out] License file name 
          [Out] StringBuilder lpszCompanyName, //[Out] Company name for About box 
           [Out] StringBuilder lpszProgramGroup, //[Out] Product program group name 
           [Out] StringBuilder lpszShortcutName, //[Out] Product shortcut name 
           [Out] StringBuilder lpszInstallDir); //[Out] Installation directory (owerrides normal)


        /// <summary>
        /// Has no CallingConvention set, so it uses the platform default, unlike GetEditionInf.
        /// </summary>
        [DllImport("iwinstall.dll", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        public static extern int DecodeLK(string key, //[In] Product key
       out int keyType, //[out] Product key type
       out int OEMCode, //[Out] OEM code: TaskCentre OEM ID 
       out int reserved, //[Out] Reserved
       out int evalCode); //[Out] Evaluation code


        public InvalidOEMPolicy(BootstrapperWrapperBase app) : base(app) { }

        public override bool IsStatisfied()
        {
            // An OEM code of -1 skips the whole key and edition check.
            if (OemData.Instance.OEMCode == -1)
                return true;

            // The returned path is passed to GetEditionInf as the OEM EXE argument.
            var insdefPath = OemData.SetInsdefValues();
            // Every output buffer is given 1024 characters of capacity.
            StringBuilder client = new StringBuilder(1024);
            StringBuilder server = new StringBuilder(1024);
            int OS;
            int localIP;
            int minPwLength;
            int maxProcs;
            StringBuilder url = new StringBuilder(1024);
            StringBuilder readMe = new StringBuilder(1024);
            StringBuilder license = new StringBuilder(1024);
            StringBuilder company = new StringBuilder(1024);
            StringBuilder progGroup = new StringBuilder(1024);
            StringBuilder shortcut = new StringBuilder(1024);
            StringBuilder installDir = new StringBuilder(1024);

            var From_Key_keyType = 0;
            var From_Key_OEMCode = 0;
            var From_Key_reserved = 0;
            var From_Key_evalCode = 0;

            // Any nonzero return means the key could not be decoded, and the policy fails without
            // calling GetEditionInf.
            int ret1 = DecodeLK(InstallationHelper.CurrentKey, out From_Key_keyType, out From_Key_OEMCode, out From_Key_reserved, out From_Key_evalCode);
            if (ret1 != 0)
                return false;

            // Passes the reserved value decoded from the key. Only a 0 result counts as valid.
            return GetEditionInf(OemData.Instance.OEMCode, From_Key_reserved, insdefPath, client, server, out OS, out localIP, out minPwLength, out maxProcs, url, readMe, license, company, progGroup, shortcut, installDir) == 0;
        }

        public override void Notify()
        {
            MessageBox.Show("Licence key is invalid", Resources1.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Defers the version rule entirely to OSVersionValidator.
    /// </summary>
    class OSVerssionPolicy : Policy
    {
        public OSVerssionPolicy(BootstrapperWrapperBase app) : base(app) { }

        public override bool IsStatisfied()
        {
            return OSVersionValidator.IsValid();
        }

        public override void Notify()
        {
            if (!_app.IsQuietInstallation)
            {
                MessageBox.Show(Resources1.Windows2003SP2Required, Resources1.UnsupportedOS, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                Logger.LogError(Resources1.Windows2003SP2Required);
            }
        }
    }

    /// <summary>
    /// Runs policies in list order. Only the first failing policy is notified, and later ones are
    /// never checked. An empty list validates as true.
    /// </summary>
    class PolicyValidator
    {
        /// <summary>
        /// Subclasses fill this list from their constructors.
        /// </summary>
        protected List<Policy> _policies = new List<Policy>();
        public PolicyValidator() { }
        /// <summary>
        /// Keeps the caller's list instance itself.
        /// </summary>
        public PolicyValidator(List<Policy> policies)
        {
            _policies = policies;
        }
        public virtual bool Validate()
        {
            foreach (var policy in _policies)
            {
                if (!policy.IsStatisfied())
                {
		            policy.Notify();
                    return false;
                }
            }
            return true;
        }
    }
}
