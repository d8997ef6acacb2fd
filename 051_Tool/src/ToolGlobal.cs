using System.Drawing;
using System.Runtime.InteropServices;
using RALVANO.StrongTypes;
using Tool;
using RALVANO.StrongTypes.Internal;

namespace Tool
{
    /// <summary>
    /// Global side of the step: catalogue placement, icons and licence text. It needs no global
    /// configuration.
    /// </summary>
    [Guid("8CF85BC9-878A-37DA-B715-FD150AC33F86")]
    public class ToolGlobal :
        IToolGlobal,
        IBPAToolGlobal,
        IToolGlobalStepAccess,
        ILicenseInformation,
        IToolGlobalConfigState
    {
        ToolGlobalConfigState IToolGlobalConfigState.Value
        {
            get { return ToolGlobalConfigState.RequiresNoConfiguration; }
        }

        public void GetIcon(IconType iconType, ref Icon ToolIcon)
        {
            switch (iconType)
            {
                case IconType.Image16x16:
                    ToolIcon = General.toolglobal16_32;
                    break;
                case IconType.Image32x32:
                    ToolIcon = General.toolglobal32_32;
                    break;
            }
        }

        public void GetToolCategoryInfo(ref string toolCategory, ref int categoryPosition)
        {
            toolCategory = "Format";

            // 400 sets where the Format category sits among the categories.
            categoryPosition = 400; // Tells the categories where to position the tool in its list of categories.
        }

        public void GetToolCategoryIcon(IconType iconType, ref Icon ToolIcon)
        {
            // Only the 16x16 case is listed and it sets nothing, so ToolIcon keeps whatever the
            // caller passed in for every size.
            switch (iconType)
            {
                case IconType.Image16x16:
                    //Not used at present, as we're using the BPA categories for categorising
                    break;
            }
        }

        public int GetToolPosition()
        {
            // 850 sets where the step sits within its category.
            return 850; // Tells the category where to position the step.
        }

        public void ShowGlobalSettingsEditor(IStoreEntry globalSettings, IToolUtilities toolUtilities)
        {
            // No longer called by the engine; declared for backward compatibility
            // with tool description files that still require it.
        }

        public void SetStepEntryAccessor(IStepEntryAccessor stepEntryAccessor)
        {
            _stepEntryAccessor = stepEntryAccessor;
        }

        public string GetLicenseDetails(bool shortVersion, RALVANO.StrongTypes.LicenseKeyUserInformation licenseKeyInformation)
        {
            return "Registered Tool";
        }

        public string GetLicenseKeyTypeCode()
        {
            return "fa5b960129c4e0ed";
        }

        public string GetBPAVectorIcon(IconType Type)
        {
            return General.VIconTool;
        }

        public string GetCategoryIcon(string category)
        {
            return General.VIconCategory;
        }

        private IStepEntryAccessor _stepEntryAccessor;
    }
}
