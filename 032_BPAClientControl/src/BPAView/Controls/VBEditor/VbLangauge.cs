/*
 * VBScript language setup for the Syncfusion EditControl: coloring and outlining on, intellisense
 * off, keywords not case-sensitive, black text, named VbScript with extension vbs.
 */
using Syncfusion.Windows.Edit;

namespace BPAClientControl.BPAView.Controls.VBEditor
{
  internal class VbLangauge : VBScriptLanguage
    {
        public VbLangauge(EditControl control)
            : base(control)
        {
            Name = "VbScript";
            FileExtension = "vbs";
            ApplyColoring = true;
            SupportsIntellisense = false;
            SupportsOutlining = true;
            TextForeground = System.Windows.Media.Brushes.Black;
            CaseSensitive = false;
        }
    }
}
