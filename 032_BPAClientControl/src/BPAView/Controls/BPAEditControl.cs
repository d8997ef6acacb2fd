/*
 * A Syncfusion EditControl that turns drag-and-drop payloads into inserted script text, caps
 * length by MaxLength and, when IsFunctionMode is set, keeps the first two lines and the last line
 * from being edited or dropped onto. Drops go to HandleVBDrop first, then plain strings, then
 * ToolModule and ToolStepConfig data, and the first match wins. Key filtering runs in
 * PreviewKeyDown, before the base control acts, and blocks a key by marking the event handled.
 * FormatText and CalculateCursorDisplacement measure text in the control's own font to break lines
 * at the visible width.
 */
using BPAClientControl.BPAViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Windows.Edit;
using System.Windows;
using System.Xml;
using BPAClientServices.Model;
using System.Windows.Input;

namespace BPAClientControl.BPAView.Controls
{
    public class BPAEditControl : EditControl
    {
        public BPAEditControl()
        {
            AcceptsReturn = true;
            AllowDrop = true;
            PreviewKeyDown += SfEditControl_PreviewKeyDown;
            Drop += BPAEditControl_Drop;
        }

        /// <summary>
        /// Width left for text: the control Width minus the line-number and outlining margins and a
        /// fixed 15. FormatText uses it as the threshold for breaking a line.
        /// </summary>
        protected double VisibleEditorWidth
        {
            get { return Width - LineNumberAreaWidth - OutliningAreaWidth - 15; }
        }

        public bool IsFunctionMode
        {
            get { return (bool)GetValue(IsFunctionModeProperty); }
            set { SetValue(IsFunctionModeProperty, value); }
        }

        /// <summary>
        /// PreventTooLongText compares Text.Length against this value, and the registered default
        /// is 2043.
        /// </summary>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public string FormattedText
        {
            get { return (string)GetValue(FormattedTextProperty); }
            set { SetValue(FormattedTextProperty, value); }
        }

        /// <summary>
        /// Ends by setting e.Handled on every path, so the base control never inserts the dropped
        /// data a second time.
        /// </summary>
        private void BPAEditControl_Drop(object sender, DragEventArgs e)
        {
            if (IsFunctionMode)
            {
                // In function mode the caret's line is 1-based here: lines 1 and 2 are the header
                // and the last line is the footer, so drops there are ignored but still marked
                // handled.
                if (LineNumber < 3 || LineNumber == Lines.Count) { e.Handled = true; return; }
            }

            // HandleVBDrop returns true only for an XmlElement payload, so a string, ToolModule or
            // ToolStepConfig payload is only tried when no XML is present.
            if (!HandleVBDrop(e))
            {
                if (e.Data.GetData(typeof(string)) is string name)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        string cleanText = RemoveBraces(name);
                        // The whole Text is replaced with the rebuilt string, and SelectLines then
                        // sets an empty selection just after the inserted text, e.g. column 2 plus
                        // "abc" gives start and end 5.
                        Text = InsertTextIntoCurrentPosition(cleanText);
                        SelectLines(LineNumber - 1, LineNumber - 1, CursorIndex + cleanText.Length, CursorIndex + cleanText.Length);
                    }
                }
                else if (e.Data.GetData("ToolModule") is ToolModule toolModule)
                {
                    // The cast requires the DataContext to be an IProcessDesignerModel. A
                    // cancelled step creation is swallowed, so the drop simply ends without a
                    // change.
                    try { toolModule.CreateStep(((IProcessDesignerModel)DataContext).ThisTask, null); } catch (OperationCanceledException) { }
                }
                else if (e.Data.GetData("ToolStepConfig") is ToolStepConfig toolConfig)
                {
                    string nodeName = toolConfig.DisplayName;
                    // An object selector provider may replace DisplayName through the out
                    // parameter; if it yields an empty name, nothing is inserted.
                    if (toolConfig is BPAClientServices.Interfaces.CompatibilityLayer.IObjectSelectorProvider_Client objSelector)
                    {
                        objSelector.GetNodeName(out nodeName);
                    }

                    if (!string.IsNullOrEmpty(nodeName))
                    {
                        string runStatement = nodeName + ".Run";
                        // Inserts two lines at the caret: a comment naming the action, then
                        // "<name>.Run", e.g. "Step1.Run".
                        Text = InsertTextIntoCurrentPosition($"'Run Action '{nodeName}'{Environment.NewLine}{runStatement}");
                        // Passing LineNumber rather than LineNumber - 1 targets the line after the
                        // caret, where the run statement starts at column 0, so its length (9 for
                        // "Step1.Run") is its end column.
                        SelectLines(LineNumber, LineNumber, runStatement.Length, runStatement.Length);
                    }
                }
            }
            e.Handled = true;
        }

        string RemoveBraces(string text)
        {
            // "{=Total}" becomes "Total" and "{=}" becomes "", while text lacking either marker is
            // returned unchanged.
            if (text.StartsWith("{=") && text.EndsWith("}"))
            {
                text = text.Remove(0, 2);
                text = text.Remove(text.Length - 1);
            }
            return text;
        }

        /// <summary>
        /// Inserts only when the element's first child has no children of its own, such as a lone
        /// text node. An element with nested content is still marked handled, so it is consumed
        /// without inserting anything.
        /// </summary>
        private bool HandleVBDrop(DragEventArgs e)
        {
            if (e.Data.GetData(typeof(XmlElement)) is XmlElement xmlData)
            {
                if (xmlData.HasChildNodes && !xmlData.FirstChild.HasChildNodes)
                {
                    InsertText(xmlData.InnerText, LineNumber, CursorIndex);
                }
                e.Handled = true;
            }
            return e.Handled;
        }

        /// <summary>
        /// All three checks run in turn, and each can only set Handled, never clear it.
        /// </summary>
        private void SfEditControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PreventTooLongText(e);
            PreventHeaderDeletion(e);
            PreventFooterDeletion(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Splits on Environment.NewLine and drops a trailing empty line. A line wider than
        /// VisibleEditorWidth is trimmed one character at a time until it fits, and the cut-off
        /// rest is formatted recursively into further lines.
        /// </summary>
        protected string FormatText(string newText)
        {
            List<string> lines = new List<string>();
            string[] unformattedLines = newText.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
            for (int i = 0; i < unformattedLines.Length; i++)
            {
                // Text ending in a newline yields an empty last element, and skipping it keeps
                // "a\r\n" from gaining an extra blank line.
                if (!IsLastEmptyLine(unformattedLines, i))
                {
                    var lenght = CalculateCurrentTextLength(unformattedLines[i]);
                    if (lenght > VisibleEditorWidth)
                    {
                        string splitLine = unformattedLines[i];
                        for (; CalculateCurrentTextLength(splitLine) > VisibleEditorWidth; splitLine = RemoveOneCharacterFromEnd(splitLine)) ;
                        lines.Add(splitLine);
                        string remainingText = unformattedLines[i].Remove(0, splitLine.Length);
                        // The recursive result may itself hold several joined lines; the final
                        // Join still leaves each one on its own line.
                        lines.Add(FormatText(remainingText));
                    }
                    else
                    {
                        lines.Add(unformattedLines[i]);
                    }
                }
            }

            return string.Join(System.Environment.NewLine, lines);
        }

        private bool IsLastEmptyLine(string[] lines, int index)
        {
            return index == lines.Length - 1 && string.IsNullOrEmpty(lines[index]);
        }

        private string RemoveOneCharacterFromEnd(string line)
        {
            return line.Substring(0, line.Length - 1);
        }

        /// <summary>
        /// X is the number of lines after FormatText and Y is the character length of the last one,
        /// e.g. lines "ab" and "cde" give (2, 3).
        /// </summary>
        public Vector CalculateCursorDisplacement(string text)
        {
            string formattedText = FormatText(text);
            var formattedLines = formattedText.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
            return new Vector(formattedLines.Length, formattedLines[formattedLines.Length - 1].Length);
        }

        /// <summary>
        /// Inserts the clipboard text at the caret by rebuilding Text; the caret position is not
        /// moved here.
        /// </summary>
        public void SetPastedText()
        {
            string newText = InsertTextIntoCurrentPosition(Clipboard.GetText());
            Text = newText;
        }

        protected string InsertTextIntoCurrentPosition(string text)
        {
            string[] unprocessedLines = Text.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
            unprocessedLines[LineNumber - 1] = unprocessedLines[LineNumber - 1].Insert(CursorIndex, text);
            return string.Join(System.Environment.NewLine, unprocessedLines);
        }

        /// <summary>
        /// Returns the rendered width in WPF units using the control's font settings and a
        /// pixels-per-dip value of 1.
        /// </summary>
        protected double CalculateCurrentTextLength(string text)
        {
            var formattedLine = new System.Windows.Media.FormattedText(text,
                                                                       System.Globalization.CultureInfo.CurrentCulture,
                                                                       System.Windows.FlowDirection.LeftToRight,
                                                                       new System.Windows.Media.Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground, new System.Windows.Media.NumberSubstitution(), 1);

            return formattedLine.Width;
        }

        /// <summary>
        /// Back and Delete always pass so text at the limit can shrink. Every other key, navigation
        /// included, is blocked once Text.Length reaches MaxLength.
        /// </summary>
        private void PreventTooLongText(KeyEventArgs e)
        {
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                return;
            }

            if (Text.Length >= MaxLength)
            {
                e.Handled = true;
                return;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// On the last line every key is blocked. On the line above it Delete is blocked anywhere,
        /// since it could join the footer line.
        /// </summary>
        private void PreventFooterDeletion(KeyEventArgs e)
        {
            if (!IsFunctionMode)
            {
                return;
            }

            if (LineNumber == Lines.Count)
            {
                e.Handled = true;
                return;
            }

            if (LineNumber == Lines.Count - 1 && e.Key == Key.Delete)
            {
                e.Handled = true;
                return;
            }
        }

        private void PreventHeaderDeletion(KeyEventArgs e)
        {
            if (!IsFunctionMode)
            {
                return;
            }

            if (LineNumber < 3 || (LineNumber == 3 && CursorIndex == 0 && e.Key == Key.Back))
            {
                e.Handled = true;
            }
        }

        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register(nameof(MaxLength), typeof(int), typeof(BPAEditControl), new PropertyMetadata(2043));

        public static readonly DependencyProperty IsFunctionModeProperty =
        DependencyProperty.Register(nameof(IsFunctionMode), typeof(bool), typeof(BPAEditControl), new PropertyMetadata(false));

        public static readonly DependencyProperty FormattedTextProperty =
        DependencyProperty.Register(nameof(FormattedText), typeof(string), typeof(BPAEditControl), new PropertyMetadata(""));
    }
}
