/*
 * File filter choices for importing; the values run from 1 to 4 in declaration order.
 */
using System.Diagnostics.CodeAnalysis;

namespace BPAClientControl.BPAViewModel.ImportExport
{
    public enum ImportFileFilters
    {
        ExportFiles = 1,
        TaskExportFiles,
        ConnectionFiles,
        AllFiles
    }
}
