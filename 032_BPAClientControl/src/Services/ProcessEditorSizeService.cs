using BPAClientServices.Interfaces;

namespace BPAClientServices.Services
{
    /// <summary>
    /// Position, size and state of a dialog or editor window, kept per layout id in the client's
    /// registry key (HKCU) between runs.
    /// </summary>
    public static class ProcessEditorSizeService
    {
        private const string KeyPath = @"SOFTWARE\Allador Software\TaskCentre\Client\Layouts\";

        /// <summary>The saved layout of the item, or null when none was saved.</summary>
        public static WindowLayout Get(ILayoutObjectData item)
        {
            return ClientPreferences.Get(KeyPath + item.LayoutID);
        }

        /// <summary>The saved layout of a legacy tool's object browser.</summary>
        public static WindowLayout GetLegacyBrowser(ILayoutObjectData browser)
        {
            return Get(browser);
        }

        public static void Save(ILayoutObjectData item, WindowLayout layout)
        {
            ClientPreferences.Save(KeyPath + item.LayoutID, layout);
        }
    }
}
