/*
 * Prerequisites page with one entry, the operating system check, whose warning state the designer
 * binds to IsInvalidOperatingSystemInstalled; the constructor replaces the designer's placeholder
 * texts with resource strings.
 */
namespace MeltaTor.AddIns.ServerAddIn.Modules.PreRequisites
{
    public partial class PreRequisitesUI : PreRequisitesUIBase
    {
        public PreRequisitesUI()
        {
            InitializeComponent();

            // The list should stay in step with Storage.IsInvalidOperatingSystemInstalled.
            preReqOS.PreName = Shared.Helpers.ResourceSharedHelper.OperatingSystem;
            // Lists the supported systems shown under the check.
            preReqOS.PreDesc = Shared.Helpers.ResourceSharedHelper.FormatOS
            (
                Shared.Helpers.ResourceSharedHelper.Win2012,
                Shared.Helpers.ResourceSharedHelper.Win2012R264,
                Shared.Helpers.ResourceSharedHelper.Win201664,
                Shared.Helpers.ResourceSharedHelper.Win201964,
                Shared.Helpers.ResourceSharedHelper.Win8164,
                Shared.Helpers.ResourceSharedHelper.Win1064
            );
        }
    }
}
