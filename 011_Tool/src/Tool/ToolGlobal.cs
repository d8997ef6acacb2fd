/*
 * Supplies the host with fixed global information for the tool: a registered state and license
 * text, icons, its category and its position. None of these values depend on the arguments, and
 * the two unsupported members throw when called.
 */
using ElvoRia;
using System.Drawing;
using System.Runtime.InteropServices;
using RALVANO.StrongTypes;
using RALVANO.StrongTypes.Internal;

namespace Tool
{
    [Guid("A21214FC-082F-42C7-A48A-1B779A7B3EE1")]
    public class ToolGlobal  : IToolGlobal, IToolGlobalConfigState, ILicenseInformation, IBPAToolGlobal
    {
        /// <summary>
        /// Constant; nothing in this class changes it.
        /// </summary>
        public ToolGlobalConfigState Value => ToolGlobalConfigState.Registered;
        public string GetBPAVectorIcon(IconType Type)
        {
            return Resources.VIconTool;
        }

        /// <summary>
        /// Category icons are served by GetToolCategoryIcon instead; this member always throws.
        /// </summary>
        public string GetCategoryIcon(string category)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Uses the same size mapping as ToolConfig.GetIcon, so step and global icons match.
        /// </summary>
        public void GetIcon(IconType iconType, ref Icon toolIcon)
        {
            switch (iconType)
            {
                case IconType.Icon16:
                    toolIcon = Resources.ToolIcon16;
                    break;

                case IconType.Outlook:
                    toolIcon = Resources.ToolIcon24;
                    break;

                case IconType.Icon32:
                    toolIcon = Resources.ToolIcon32;
                    break;

                case IconType.Icon48:
                    toolIcon = Resources.ToolIcon48;
                    break;

                default:
                    toolIcon = Resources.ToolIcon;
                    break;
            }
        }

        /// <summary>
        /// Returns the same text whatever the arguments.
        /// </summary>
        public string GetLicenseDetails(bool shortVersion, LicenseKeyUserInformation licenseKeyInformation)
        {
            return "Registered Tool";
        }

        public string GetLicenseKeyTypeCode()
        {
            return "3702a829c2e83365";
        }

        /// <summary>
        /// Leaves toolIcon exactly as the caller passed it.
        /// </summary>
        public void GetToolCategoryIcon(IconType iconType, ref Icon toolIcon)
        {

        }

        /// <summary>
        /// Places the tool in the Format category at position 0.
        /// </summary>
        public void GetToolCategoryInfo(ref string toolCategory, ref int categoryPosition)
        {
            toolCategory = "Format";
            categoryPosition = 0;
        }

        public int GetToolPosition()
        {
            return 310;
        }

        /// <summary>
        /// Global settings editing is unsupported; the call always throws NotSupportedException.
        /// </summary>
        public void ShowGlobalSettingsEditor(IStoreEntry globalSettings, IToolUtilities toolUtilities)
        {
            throw new System.NotSupportedException();
        }
    }
}
