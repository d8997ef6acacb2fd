/*
 * Carries the kind of finished export to the completion dialog.
 */
namespace BPAClientControl.BPAViewModel.ImportExport
{
    class ExportCompletedModel
    {
        public ExportType ExportType { get; set; }
    }
}
