/*
 * Exposes localized button captions, operating-system names and configuration messages as static
 * read-only properties. Each property looks its string up again on every get, through
 * ResourceHelper's static GetStringDefault, using a component ID and a resource ID. Properties
 * read either the shared table (component 17) or the core table (component 33). The core table is
 * reached both through the private helper and through ResourceCoreHelper, whose CID is also 33,
 * while AdministratorName reads component 0. Until ResourceHelper.Initialize has set a language
 * provider, every property returns its fallback text, so the bracketed defaults are what an
 * uninitialized process shows.
 */
using System;
using System.Text;

namespace MeltaTor.Shared.Helpers
{
    public static class ResourceSharedHelper
    {
        /// <summary>
        /// Component ID bound by getStringDefaultTCShared and used for the captions and
        /// operating-system names.
        /// </summary>
        private const int TC_SHARED_CID = 17;
        /// <summary>
        /// Equals ResourceCoreHelper.CID, so getStringDefaultCore and
        /// ResourceCoreHelper.GetStringDefault look strings up in the same table.
        /// </summary>
        private const int TC_CORE_CID = 33;


        /// <summary>
        /// Component and resource ID used only by AdministratorName, whose fallback is plain text
        /// rather than the bracketed form the other properties use.
        /// </summary>
        private const int TC_SYSTEM_CID = 0;
        private const int IDS_ADMINISTRATORUSERNAME = 116;

        /// <summary>
        /// Starts with the SupportedOperatingSystems heading and appends each argument on its own
        /// line, prefixed by a newline and a bullet. For example, FormatOS(Windows7, Win1064)
        /// yields the heading, then a bulleted Windows 7 line, then a bulleted Windows 10 line, and
        /// no arguments yield the heading alone. A null element concatenates as an empty string,
        /// leaving a bare bullet line.
        /// </summary>
        public static string FormatOS(params string[] systems)
        {
            StringBuilder sb = new StringBuilder(SupportedOperatingSystems);
            foreach (var os in systems)
            {
                sb.Append(Environment.NewLine + "▪ " + os);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The ampersand in these fallback captions marks the next letter as the keyboard access
        /// key when the text is placed on a Windows Forms button.
        /// </summary>
        public static string OK
        { get { return getStringDefaultTCShared(8, "<&OK>"); } }
        public static string Cancel
        { get { return getStringDefaultTCShared(9, "<&Cancel>"); } }
        public static string Close
        { get { return getStringDefaultTCShared(26, "<&Close>"); } }

        public static string Update       { get { return getStringDefaultTCShared(316, "<&Update>"); } }
        /// <summary>
        /// Unlike its neighbours, Remove is read from the core table, not the shared one.
        /// </summary>
        public static string Remove       { get { return getStringDefaultCore(647, "<Remove>"); } }
        public static string Win2000SP4ProfPlus
        { get { return getStringDefaultTCShared(324, "<Microsoft Windows 2000 Professional minimum SP4>"); } }
        public static string Win2000SP4Plus
        { get { return getStringDefaultTCShared(317, "<Microsoft Windows 2000 Server minimum SP4>"); } }
        public static string Win20083264
        { get { return getStringDefaultTCShared(319, "<Microsoft Windows 2008 Server 32 or 64 bit>"); } }
        public static string Win2008SP23264
        { get { return getStringDefaultTCShared(343, "<Microsoft Windows 2008 Server SP2 32 or 64 bit>"); } }
        public static string Win2008SP264
        { get { return getStringDefaultTCShared(344, "<Microsoft Windows 2008 Server SP2 32 bit>"); } }
        public static string WinXP3264
        { get { return getStringDefaultTCShared(320, "<Microsoft XP Professional minimum SP2 32 or 64 bit>"); } }
        public static string WinVista3264
        { get { return getStringDefaultTCShared(321, "<Microsoft Vista Business and Ultimate 32 or 64 bit>"); } }
        public static string Win8164
        { get { return getStringDefaultTCShared(338, "<Microsoft Windows 8.1 64 bit>"); } }
        public static string Win2012R264
        { get { return getStringDefaultTCShared(339, "<Microsoft Windows 2012 Server R2 64 bit>"); } }
        public static string Win1064
        { get { return getStringDefaultTCShared(340, "<Microsoft Windows 10 Professional and Enterprise 64 bit>"); } }
        public static string Win201664
        { get { return getStringDefaultTCShared(341, "<Microsoft Windows Server 2016 64 bit'>"); } }
        public static string Win201964
        { get { return getStringDefaultTCShared(345, "<Microsoft Windows Server 2019 64 bit>"); } }
        public static string OperatingSystem
        { get { return getStringDefaultTCShared(322, "<OperatingSystems>"); } }
        /// <summary>
        /// Used as the first line of every FormatOS result.
        /// </summary>
        public static string SupportedOperatingSystems
        { get { return getStringDefaultTCShared(323, "<The supported operating systems are:>"); } }
        public static string Win2008R2
        { get { return getStringDefaultTCShared(325, "<Microsoft Windows Windows 2008 R2 64bit>"); } }        
        public static string Windows7
        { get { return getStringDefaultTCShared(326, "<Microsoft Windows 7 Professional, Enterprise and Ultimate>"); } }
        public static string Windows8
        { get { return getStringDefaultTCShared(335, "<Microsoft Windows 8 32 and 64 bit, all desktop editions>"); } }
        public static string Win2012
        { get { return getStringDefaultTCShared(336, "<Microsoft Windows 2012 Server 64 bit>"); } }
        public static string BrowseCaption
        { get { return getStringDefaultTCShared(337, "<&Browse>"); } }
        
        /// <summary>
        /// From here on, strings come from the core table, either via getStringDefaultCore or via
        /// ResourceCoreHelper, and both routes resolve to the same lookup.
        /// </summary>
        public static string PreRequisitesAreNotMet
        { get { return getStringDefaultCore(580, "<Pre-requisites are not met>"); } }
        public static string ModueRequiresConfiguration
        { get { return getStringDefaultCore(582, "<Module requires configuration>"); } }
        public static string ConfiguredWebSiteIsNotAvailable
        { get { return getStringDefaultCore(664, "<The currently selected website uses .NET Framework 2.0 which is no longer supported. Please configure this feature by selecting one of the available .NET 4.0 websites.>"); }}
        public static string Configurator
        { get { return getStringDefaultCore(567, "<Configurator>"); } }
        public static string ConfigurationModuleName
        {
            get
            {
                return ResourceCoreHelper.GetStringDefault(573, "<Configuration>");
            }
        }
        public static string Modify
        { get { return ResourceCoreHelper.GetStringDefault(615, "<Modify>"); } }
        
        public static string PreReqAgentDCOMPermissions
        { get { return ResourceCoreHelper.GetStringDefault(623, "<Agent Permissions>"); } }
        public static string AgentRestartingService
        { get { return ResourceCoreHelper.GetStringDefault(624, "<Restaring the agent service>"); } }
        public static string AskingForAgentServiceRestart
        { get { return ResourceCoreHelper.GetStringDefault(625, "<Asking for restart the service>"); } }
        public static string AgentServiceRestartRequired
        { get { return ResourceCoreHelper.GetStringDefault(626, "<Agent Service must be restarted for the changes to take effect.\n\r Would you like to restart the service now?>"); } }
        public static string PreReqIIS6Compatibility
        { get { return ResourceCoreHelper.GetStringDefault(628, "<IIS 6 Management Console and Metabase Compatibility>"); } }
        public static string PreReqIIS6CompatibilityLong
        { get { return ResourceCoreHelper.GetStringDefault(629, "<Check IIS 6 Management Console and Metabase Compatibility role services are installed>"); } }
        
        /// <summary>
        /// Calls ResourceHelper directly instead of a private helper, because those helpers are
        /// fixed to components 17 and 33.
        /// </summary>
        public static string AdministratorName
        { get { return ResourceHelper.GetStringDefault(TC_SYSTEM_CID, IDS_ADMINISTRATORUSERNAME, "Administrator"); } }


        public static string AgentConfiguration
        { get { return ResourceCoreHelper.GetStringDefault(558, "<Agent Configuration>"); } }
        public static string RegistrationDetails
        { get { return ResourceCoreHelper.GetStringDefault(559, "<Registration Details>"); } }
        public static string AgentIDLabel
        { get { return ResourceCoreHelper.GetStringDefault(502, "<Agent ID:>"); } }
        public static string AgentNameLabel
        { get { return ResourceCoreHelper.GetStringDefault(500, "<Agent Name:>"); } }
        public static string ServerLabel
        { get { return ResourceCoreHelper.GetStringDefault(501, "<Server:>"); } }

        
        public static string Clustered     { get { return ResourceCoreHelper.GetStringDefault(643, "<Clustered>"); } }
        public static string Nonclustered  { get { return ResourceCoreHelper.GetStringDefault(644, "<Nonclustered>"); } }


        #region private methods

            /// <summary>
            /// Both helpers only bind a fixed component ID; the fallback for a missing provider and
            /// the lookup itself both happen inside ResourceHelper.GetStringDefault.
            /// </summary>
            private static string getStringDefaultTCShared(uint resourceID, string defaultValue)
            {
                return ResourceHelper.GetStringDefault(TC_SHARED_CID, resourceID, defaultValue);
            }
            private static string getStringDefaultCore(uint resourceID, string defaultValue)
            {
                return ResourceHelper.GetStringDefault(TC_CORE_CID, resourceID, defaultValue);
            }
	 #endregion private methods
    }
}
