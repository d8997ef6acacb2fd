/*
 * A wrapping TextBox that, when IsFunctionMode is set, keeps the first two logical lines and the
 * last one from key edits and drops. Lines are counted by '\n' characters, not by visual wrapped
 * lines, and LineNumber is zero-based. Key checks run in PreviewKeyDown and block a key by marking
 * it handled, while drops strip a "{=...}" wrapper from strings before the base TextBox inserts
 * them.
 */
using System.Windows;
using System.Windows.Input;

namespace BPAClientControl.BPAView.Controls
{
    public class BPASimpleScriptControl : System.Windows.Controls.TextBox
    {
        public bool IsFunctionMode
        {
            get { return (bool)GetValue(IsFunctionModeProperty); }
            set { SetValue(IsFunctionModeProperty, value); }
        }

        internal int LineNumber
        {
            get { return LogicalLineOf(this.CaretIndex); }
        }

        /// <summary>
        /// Counts '\n' characters before index, e.g. in "a\r\nb\r\nc" index 5 gives 1 and index 6
        /// gives 2.
        /// </summary>
        private int LogicalLineOf(int index)
        {
            int line = 0;
            for (int i = 0; i < index && i < Text.Length; i++)
            {
                if (Text[i] == '\n')
                {
                    line++;
                }
            }
            return line;
        }

        private int LogicalLineCount()
        {
            return LogicalLineOf(Text.Length) + 1;
        }

        /// <summary>
        /// When no '\n' precedes index, LastIndexOf returns -1, so the result is 0.
        /// </summary>
        private int LogicalLineStart(int index)
        {
            return index == 0 ? 0 : Text.LastIndexOf('\n', index - 1) + 1;
        }

        /// <summary>
        /// True only for a non-empty selection that starts in the first two lines or ends on the
        /// last line.
        /// </summary>
        private bool SelectionTouchesProtectedLines()
        {
            return SelectionLength > 0 &&
                (LogicalLineOf(SelectionStart) < 2 || LogicalLineOf(SelectionStart + SelectionLength) == LogicalLineCount() - 1);
        }

        public BPASimpleScriptControl()
        {
            this.TextWrapping = System.Windows.TextWrapping.Wrap;
            AcceptsReturn = true;
            PreviewKeyDown += BPASimpleScriptControl_PreviewKeyDown;
        }

        private void BPASimpleScriptControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PreventHeaderDeletion(e);
            PreventFooterDeletion(e);
        }

        private void PreventFooterDeletion(KeyEventArgs e)
        {
            if (!IsFunctionMode)
            {
                return;
            }

            // On the last line only arrows and Enter at the start of the line pass, and that Enter
            // pushes the footer down rather than altering it.
            if (this.LineNumber == LogicalLineCount() - 1 &&
                !this.AnArrow(e) &&
                !IsEnterAtTheBeggining(e))
            {
                e.Handled = true;
                return;
            }

            // Delete at the end of the line above the footer would pull the footer up.
            if (e.Key == Key.Delete && string.IsNullOrEmpty(SelectedText) && this.LineNumber == LogicalLineCount() - 2 &&
                CaretIndex < Text.Length && (Text[CaretIndex] == '\r' || Text[CaretIndex] == '\n'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Requires the caret at its line's first character, no selection and the Return key.
        /// </summary>
        private bool IsEnterAtTheBeggining(KeyEventArgs e)
        {
            return LogicalLineStart(CaretIndex) == CaretIndex && string.IsNullOrEmpty(SelectedText) && e.Key == Key.Return;
        }

        private bool AnArrow(KeyEventArgs e)
        {
            return e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Down;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        private void PreventHeaderDeletion(KeyEventArgs e)
        {
            if (!IsFunctionMode)
            {
                return;
            }

            if (LineNumber < 2 || SelectionTouchesProtectedLines() || (LineNumber == 2 && this.CaretIndex == LogicalLineStart(this.CaretIndex) && e.Key == Key.Back))
            {
                if (!AnArrow(e))
                {
                    // Arrow keys stay usable inside the header.
                    e.Handled = true;
                }
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            if (e.Data.GetData(typeof(string)) is string item)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    //Remove curly braces
                    e.Data.SetData(RemoveBraces(item));
                }
            }

            if (IsFunctionMode)
            {
                // The target line comes from the drop point, not the caret; passing true snaps to
                // the nearest character.
                int cursorPosition = GetCharacterIndexFromPoint(e.GetPosition(this), true);
                int lineNumber = LogicalLineOf(cursorPosition);
                if (lineNumber < 2 || lineNumber == LogicalLineCount() - 1)
                {
                    e.Handled = true; //Do not allow insert in header/last line of function
                    return;
                }
            }

            base.OnDrop(e);
        }

        string RemoveBraces(string text)
        {
            if (text.StartsWith("{=") && text.EndsWith("}"))
            {
                text = text.Remove(0, 2);
                text = text.Remove(text.Length - 1);
            }
            return text;
        }

        public static readonly DependencyProperty IsFunctionModeProperty =
        DependencyProperty.Register(nameof(IsFunctionMode), typeof(bool), typeof(BPASimpleScriptControl), new PropertyMetadata(false));
    }
}
