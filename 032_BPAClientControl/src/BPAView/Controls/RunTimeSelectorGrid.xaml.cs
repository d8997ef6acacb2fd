/*
 * Lets the user mark half-hour slots of a week in lbTimeBricks, whose 336 items are read as 7 rows
 * of 48 bricks, each shown through a ToggleButton named tbTimeBrick in its template. A left press
 * stores the brick's item in _btnselstart. The release then sets every brick in the rectangle up
 * to the released item to the opposite of the start item's Runtime. Lost mouse capture clears the
 * pair. Day and hour header buttons copy their own checked state to a whole row or column, and
 * hovering shows the brick's weekday and time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BPAClientControl.BPAView.Controls
{
    public partial class RunTimeSelectorGrid : UserControl
    {
        /// <summary>
        /// Data item under the press, or null when no drag is in progress; while it is null,
        /// Time_MouseUp does nothing.
        /// </summary>
        dynamic _btnselstart;
        dynamic _btnselend;

        public RunTimeSelectorGrid()
        {
            InitializeComponent();
            Mouse.AddLostMouseCaptureHandler(this, Control_LostMouseCapture);
        }

        void Control_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // Clearing both here keeps a release that comes after capture was lost from applying
            // an old selection.
            _btnselstart = _btnselend = null;
        }
        void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            Vector fh = VisualTreeHelper.GetOffset(lbTimeBricks.ItemContainerGenerator.ContainerFromItem(lbTimeBricks.Items[0]) as ContentPresenter);
            Vector lh = VisualTreeHelper.GetOffset(lbTimeBricks.ItemContainerGenerator.ContainerFromItem(lbTimeBricks.Items[335]) as ContentPresenter);
            Vector st = VisualTreeHelper.GetOffset(lbTimeBricks.ItemContainerGenerator.ContainerFromItem((sender as FrameworkElement).DataContext) as Visual);
            // The column comes from the brick's horizontal offset over the row width, measured
            // from the first brick to the right edge of btnLastHour. For example, X 100 in a
            // 960-wide row gives 48 * 100 / 960 = 5, which AddHours turns into 02:30.
            int hc = (int)Math.Round((double)(48 * st.X) / (lh.X + btnLastHour.ActualWidth - fh.X));
            // Day row; AddDays below adds it rounded to a whole day, so only the day shifts.
            double dc = 7 * st.Y / (lh.Y + (sender as FrameworkElement).ActualHeight - fh.Y);

            // Row 0 starts on this date; the format prints only the weekday and the time, so only
            // its weekday matters.
            DateTime st1 = new DateTime(1800, 1, 5);
            st1 = st1.AddDays(Math.Round(dc));
            st1 = st1.AddHours(hc / 2.0);
            tbToolTip.Text = st1.ToString("dddd HH:mm");
        }

        void Time_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released && e.ClickCount == 1 && _btnselstart != null)
            {
                _btnselend = (sender as FrameworkElement).DataContext;
                // Both ends are located by reference match on the items, not by equality.
                int st = (
                        from s in lbTimeBricks.Items.Cast<object>().Select((s, i) => new { s, i })
                        where ReferenceEquals(s.s, _btnselstart)
                        select s.i
                        ).First();
                int end = (
                        from s in lbTimeBricks.Items.Cast<object>().Select((s, i) => new { s, i })
                        where ReferenceEquals(s.s, _btnselend)
                        select s.i
                        ).First();
                dynamic value = !_btnselstart.Runtime;
                for (int i = st; i <= end; i++)
                {
                    // This keeps only the columns between the two ends, so the update is a
                    // rectangle: start 50 and end 100 set items 50-52 and 98-100.
                    if (i % 48 >= st % 48 && i % 48 <= end % 48)
                    {
                        ContentPresenter cp = lbTimeBricks.ItemContainerGenerator.ContainerFromItem(lbTimeBricks.Items[i]) as ContentPresenter;
                        (cp.ContentTemplate.FindName("tbTimeBrick", cp) as ToggleButton)
                                .IsChecked = value;
                    }
                }
            }
        }
        void DayHour_Click(object sender, RoutedEventArgs e)
        {
            int st = 0;

            Vector fh = VisualTreeHelper.GetOffset(btnFirstHour);
            Vector s = VisualTreeHelper.GetOffset(sender as Visual);
            Vector lh = VisualTreeHelper.GetOffset(btnLastHour);

            // The column index is truncated here, unlike the rounding in ListBoxItem_MouseEnter.
            // Stepping by 48 then reaches the same column in each of the 7 rows.
            st = (int)((double)48 * s.X / (lh.X + btnLastHour.ActualWidth - fh.X));

            for (int i = st; i < 336; i += 48)
            {
                ContentPresenter cp = lbTimeBricks.ItemContainerGenerator.ContainerFromItem(lbTimeBricks.Items[i]) as ContentPresenter;
                (cp.ContentTemplate.FindName("tbTimeBrick", cp) as ToggleButton).IsChecked = (sender as ToggleButton).IsChecked;
            }
        }

        void WeekDay_Click(object sender, RoutedEventArgs e)
        {
            int st = 0;

            // Any other sender keeps st at 0, the first row; each row is 48 items long.
            if (sender == btnMon) st = 48;
            else if (sender == btnTue) st = 96;
            else if (sender == btnWed) st = 144;
            else if (sender == btnThur) st = 192;
            else if (sender == btnFri) st = 240;
            else  if (sender == btnSat) st = 288;

            int end =st+48;

            for (int i = st; i < end; i++)
            {
                ContentPresenter cp = lbTimeBricks.ItemContainerGenerator.ContainerFromItem(lbTimeBricks.Items[i]) as ContentPresenter;
                (cp.ContentTemplate.FindName("tbTimeBrick", cp) as ToggleButton).IsChecked = (sender as ToggleButton).IsChecked;
            }
        }

        void Time_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _btnselstart = _btnselend = null;

            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
            {
                _btnselstart = (sender as FrameworkElement).DataContext;
                // Marking the press handled stops it from routing on to other handlers.
                e.Handled = true;
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            tbToolTip.Text = string.Empty;
            base.OnMouseLeave(e);
        }
    }
}
