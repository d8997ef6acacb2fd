/*
 * Sizes the StretchyGridViewColumn entries of a GridView as percentages of AvailableWidth. It
 * recalculates whenever that property changes, or when Columns is read while a column is still
 * unsized. Columns of other types are skipped and keep their widths.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Controls
{
    public class StretchyGridView : GridView
    {
      
        public static readonly DependencyProperty AvailableWidthProperty =
            DependencyProperty.Register("AvailableWidth", typeof(double), typeof(StretchyGridView),
            new PropertyMetadata(0.0, OnAvailableWidthPropertyChanged));

        public StretchyGridView()
        {
        }

        public double AvailableWidth
        {
            get { return (double)GetValue(AvailableWidthProperty); }
            set { SetValue(AvailableWidthProperty, value); }
        }

        public new GridViewColumnCollection Columns
        {
            get
            {
                if (base.Columns.OfType<StretchyGridViewColumn>().Any(col => !col.WidthChanged))
                {
                    CalculateColumns(AvailableWidth);
                }
                return base.Columns;
            }
        }

        public void CalculateColumns(double maxWidth)
        {
            // Zero means no width is known yet. The columns keep WidthChanged false, so a later
            // read of Columns tries again.
            if (maxWidth == 0)
            {
                return;
            }

            double widthFactor = maxWidth / 100;
            // Six units are held back from the total. With maxWidth 500, a Fraction 20 column gets
            // 100, leaving 394 for a following FillAvailableSpace column; the return leaves any
            // columns after that unchanged.
            double remainingWidth = maxWidth - 6;
            foreach (var stretchyColumn in base.Columns.OfType<StretchyGridViewColumn>())
            {
                if (remainingWidth <= 0) return;
                double desiredWidth = widthFactor * stretchyColumn.Fraction;
                if (stretchyColumn.FillAvailableSpace)
                {
                    stretchyColumn.Width = remainingWidth;
                    remainingWidth = 0;
                }
                else
                {
                    stretchyColumn.Width = desiredWidth;
                    remainingWidth -= desiredWidth;
                }

                stretchyColumn.WidthChanged = true;
            }
        }

        private static void OnAvailableWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StretchyGridView source = d as StretchyGridView;
            source.CalculateColumns((double)e.NewValue);
        }

    }
}
