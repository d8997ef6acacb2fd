/*
 * Holds the add-in's text keys with their English texts and resolves keys for the pages, the
 * licence dialog and the operations' progress captions. Each key constant equals its own name, so
 * the key also serves as a readable fallback. Text returns the mapped text, or the key in angle
 * brackets when nothing is mapped. MSRSDisplayDescriptionAttr sends an operation's progress
 * caption through this same lookup.
 */
using System.Collections.Generic;

namespace MSRSAddIn
{
    /// <summary>
    /// Keys of the add-in's texts (each key is its own name).
    /// </summary>
    public static class LanguageConstants
    {
        /// <summary>
        /// Passed to the component's base constructor, so the tool's display name comes from this
        /// table.
        /// </summary>
        public const string IDS_ADDIN_MSRS_DISPLAYNAME = "IDS_ADDIN_MSRS_DISPLAYNAME";
        /// <summary>
        /// Used as the progress text of RefreshReportViewer, the runtime's label on the summary
        /// page and the row name on the prerequisites page; changing its text changes all three.
        /// </summary>
        public const string IDS_ADDIN_MSRS_REPORTVIEWER = "IDS_ADDIN_MSRS_REPORTVIEWER";
        public const string IDS_ADDIN_MSRS_PREDESCRIPTION = "IDS_ADDIN_MSRS_PREDESCRIPTION";
        /// <summary>
        /// Used the same three ways for the SQL CLR Types: progress text of RefreshSqlClrTypes,
        /// summary label and prerequisites row name.
        /// </summary>
        public const string IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR = "IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR";
        public const string IDS_ADDIN_MSRS_SQLCLR_DETECTION = "IDS_ADDIN_MSRS_SQLCLR_DETECTION";
        /// <summary>
        /// Serves as both the progress text of RefreshWindowsInstaller and the prerequisites row
        /// name; the next key is that row's description.
        /// </summary>
        public const string IDS_ADDIN_MSRS_WINDOWSINSTALLER = "IDS_ADDIN_MSRS_WINDOWSINSTALLER";
        public const string IDS_ADDIN_MSRS_WINDOWSINSTALLER_DESCRIPTION = "IDS_ADDIN_MSRS_WINDOWSINSTALLER_DESCRIPTION";
        /// <summary>
        /// Name of the operating system row on the prerequisites page.
        /// </summary>
        public const string IDS_ADDIN_MSRS_OPERATINGSYSTEM = "IDS_ADDIN_MSRS_OPERATINGSYSTEM";
        /// <summary>
        /// Captions of the action button and its alternative on the SQL CLR Types and Report Viewer
        /// rows.
        /// </summary>
        public const string IDS_ADDIN_MSRS_INSTALL = "IDS_ADDIN_MSRS_INSTALL";
        public const string IDS_ADDIN_MSRS_UNINSTALL = "IDS_ADDIN_MSRS_UNINSTALL";
        /// <summary>
        /// The state words that the summary page appends after each runtime's name.
        /// </summary>
        public const string IDS_ADDIN_MSRS_INSTALLED = "IDS_ADDIN_MSRS_INSTALLED";
        public const string IDS_ADDIN_MSRS_NOTINSTALLED = "IDS_ADDIN_MSRS_NOTINSTALLED";
        /// <summary>
        /// Title of the summary page.
        /// </summary>
        public const string IDS_ADDIN_MSRS_PRODUCTS_INSTALLED = "IDS_ADDIN_MSRS_PRODUCTS_INSTALLED";
        public const string IDS_ADDIN_MSRS_QUESTION = "IDS_ADDIN_MSRS_QUESTION";
        public const string IDS_ADDIN_MSRS_CLR_TYPES_REQUIRED = "IDS_ADDIN_MSRS_CLR_TYPES_REQUIRED";
        public const string IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALL_QUESTION = "IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALL_QUESTION";
        public const string IDS_ADDIN_MSRS_CLR_TYPES_INSTALLED_SUCCESSFULLY = "IDS_ADDIN_MSRS_CLR_TYPES_INSTALLED_SUCCESSFULLY";
        public const string IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALLED_SUCCESSFULLY = "IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALLED_SUCCESSFULLY";
        public const string IDS_ADDIN_MSRS_LIB_INSTALLED_SUCCESSFULLY = "IDS_ADDIN_MSRS_LIB_INSTALLED_SUCCESSFULLY";
        public const string IDS_ADDIN_MSRS_LIB_UNINSTALLED_SUCCESSFULLY = "IDS_ADDIN_MSRS_LIB_UNINSTALLED_SUCCESSFULLY";
        public const string IDS_ADDIN_MSRS_LIB_FAILED_INSTALL = "IDS_ADDIN_MSRS_LIB_FAILED_INSTALL";
        /// <summary>
        /// These four keys are named by the install and uninstall operations' attributes, so their
        /// texts become each step's progress caption.
        /// </summary>
        public const string IDS_ADDIN_MSRS_INSTALLING_REPORTVIEWER = "IDS_ADDIN_MSRS_INSTALLING_REPORTVIEWER";
        public const string IDS_ADDIN_MSRS_UNINSTALLING_REPORTVIEWER = "IDS_ADDIN_MSRS_UNINSTALLING_REPORTVIEWER";
        public const string IDS_ADDIN_MSRS_INSTALLING_SQLCLR = "IDS_ADDIN_MSRS_INSTALLING_SQLCLR";
        public const string IDS_ADDIN_MSRS_UNINSTALLING_SQLCLR = "IDS_ADDIN_MSRS_UNINSTALLING_SQLCLR";
        /// <summary>
        /// Caption of the licence dialog's acceptance box.
        /// </summary>
        public const string IDS_ADDIN_MSRS_LICENCE_ACCEPT = "IDS_ADDIN_MSRS_LICENCE_ACCEPT";
        public const string IDS_RSL_OSNotSupported = "IDS_RSL_OSNotSupported";
    }

    /// <summary>
    /// The add-in's own texts (English; the add-in has no string table of its own).
    /// </summary>
    public static class LanguageManager
    {
        /// <summary>
        /// The dictionary uses the default comparer, so lookups are case-sensitive and
        /// "ids_addin_msrs_install" finds nothing. A key listed twice makes the initializer throw
        /// during type initialization, which would make every Text call fail.
        /// </summary>
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { LanguageConstants.IDS_ADDIN_MSRS_DISPLAYNAME, "Run Microsoft Reporting Services" },
            { LanguageConstants.IDS_ADDIN_MSRS_REPORTVIEWER, "Microsoft Report Viewer 2017 Runtime" },
            { LanguageConstants.IDS_ADDIN_MSRS_PREDESCRIPTION, "The Microsoft Report Viewer 2017 Runtime is required to run Microsoft Reporting Services reports. Click 'Install' to install it." },
            { LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR, "Microsoft System CLR Types for SQL Server 2017" },
            { LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_DETECTION, "The Microsoft System CLR Types for SQL Server 2017 are required by the Report Viewer. Click 'Install' to install them." },
            { LanguageConstants.IDS_ADDIN_MSRS_WINDOWSINSTALLER, "Windows Installer 4.5" },
            { LanguageConstants.IDS_ADDIN_MSRS_WINDOWSINSTALLER_DESCRIPTION, "Windows Installer 4.5 or later is required to install the runtimes." },
            { LanguageConstants.IDS_ADDIN_MSRS_OPERATINGSYSTEM, "Operating System" },
            { LanguageConstants.IDS_ADDIN_MSRS_INSTALL, "Install" },
            { LanguageConstants.IDS_ADDIN_MSRS_UNINSTALL, "Uninstall" },
            { LanguageConstants.IDS_ADDIN_MSRS_INSTALLED, "Installed" },
            { LanguageConstants.IDS_ADDIN_MSRS_NOTINSTALLED, "Not installed" },
            { LanguageConstants.IDS_ADDIN_MSRS_PRODUCTS_INSTALLED, "Products installed" },
            { LanguageConstants.IDS_ADDIN_MSRS_QUESTION, "Question" },
            { LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_REQUIRED, "The Microsoft System CLR Types for SQL Server 2017 must be installed before the Report Viewer." },
            { LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALL_QUESTION, "Other programs may use the Microsoft System CLR Types for SQL Server 2017. Do you want to uninstall them?" },
            { LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_INSTALLED_SUCCESSFULLY, "The Microsoft System CLR Types for SQL Server 2017 were installed successfully." },
            { LanguageConstants.IDS_ADDIN_MSRS_CLR_TYPES_UNINSTALLED_SUCCESSFULLY, "The Microsoft System CLR Types for SQL Server 2017 were uninstalled successfully." },
            { LanguageConstants.IDS_ADDIN_MSRS_LIB_INSTALLED_SUCCESSFULLY, "The Microsoft Report Viewer 2017 Runtime was installed successfully." },
            { LanguageConstants.IDS_ADDIN_MSRS_LIB_UNINSTALLED_SUCCESSFULLY, "The Microsoft Report Viewer 2017 Runtime was uninstalled successfully." },
            { LanguageConstants.IDS_ADDIN_MSRS_LIB_FAILED_INSTALL, "The installation failed." },
            { LanguageConstants.IDS_ADDIN_MSRS_INSTALLING_REPORTVIEWER, "Installing the Microsoft Report Viewer 2017 Runtime" },
            { LanguageConstants.IDS_ADDIN_MSRS_UNINSTALLING_REPORTVIEWER, "Uninstalling the Microsoft Report Viewer 2017 Runtime" },
            { LanguageConstants.IDS_ADDIN_MSRS_INSTALLING_SQLCLR, "Installing the Microsoft System CLR Types for SQL Server 2017" },
            { LanguageConstants.IDS_ADDIN_MSRS_UNINSTALLING_SQLCLR, "Uninstalling the Microsoft System CLR Types for SQL Server 2017" },
            { LanguageConstants.IDS_ADDIN_MSRS_LICENCE_ACCEPT, "I accept the terms of the licence agreement" },
            { LanguageConstants.IDS_RSL_OSNotSupported, "This operating system is not supported." },
        };

        public static string Text(string key)
        {
            string text;
            // An unknown key such as "IDS_X" yields "<IDS_X>", so a missing text shows on screen
            // instead of failing. A null key makes TryGetValue throw ArgumentNullException.
            return Texts.TryGetValue(key, out text) ? text : "<" + key + ">";
        }
    }

    /// <summary>Progress text of an operation, from the add-in's own texts.</summary>
    public class MSRSDisplayDescriptionAttr : MeltaTor.Shared.Attributes.DisplayDescriptionAttr
    {
        /// <summary>
        /// Kept so the Text override can look the key up in this add-in's table.
        /// </summary>
        private readonly string _key;

        public MSRSDisplayDescriptionAttr(string key)
            : base(0, key)
        {
            _key = key;
        }

        /// <summary>
        /// Overrides the base text, so each progress caption is whatever Text returns for the key,
        /// including the bracketed key when no text is mapped.
        /// </summary>
        public override string Text => LanguageManager.Text(_key);
    }
}
