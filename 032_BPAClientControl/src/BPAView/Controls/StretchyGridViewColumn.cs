/*
 * Column for StretchyGridView that holds its percentage share (Fraction, default 10), a flag to
 * take all remaining width, and whether it has been sized.
 */
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Controls
{
    public class StretchyGridViewColumn : GridViewColumn
    {
        public StretchyGridViewColumn()
        {
            Fraction = 10;
            FillAvailableSpace = false;
            WidthChanged = false;
        }

        public int Fraction { get; set; }
        public bool FillAvailableSpace { get; set; }
        public bool WidthChanged { get; set; }
    }
}
