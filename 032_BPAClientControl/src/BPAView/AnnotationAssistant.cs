using BPAClientControl.BPAView.Templates;
using Syncfusion.UI.Xaml.Diagram;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BPAClientControl.BPAView
{
    /// <summary>
    /// Widens the annotation editor while text is edited. When editing ends, it applies the
    /// captured text and shrinks the width to fit.
    /// </summary>
    internal class AnnotationAssistant
    {
        /// <summary>
        /// Used both as the editor width during editing and as the cap on the fitted width.
        /// </summary>
        private const int MaximumEditorWidth = 250;

        /// <summary>
        /// Callback for completed annotation change
        /// </summary>
        private readonly Action _onAnnotationChanged;

        /// <summary>
        /// Variable to hold the current annotation text
        /// </summary>
        private string _currentAnnotationText;
        /// <summary>
        /// Bool value indicating whether we have got the text from the TextBox to process
        /// </summary>
        private bool _canChangeText;

        public AnnotationAssistant(Action onAnnotationChanged)
        {
            _onAnnotationChanged = onAnnotationChanged;
        }

        /// <summary>
        /// To set the width of the AnnotationEditor textBox to maximum width
        /// </summary>
        /// <param name="textEditor">Takes the AnnotationViewModel</param>
        public void AnnotationEditing(TextAnnotationViewModel textEditor)
        {
            // Opens the window in which UpdateAnnotation accepts text.
            _canChangeText = true;
            textEditor.UnitWidth = MaximumEditorWidth;
        }

        /// <summary>
        /// To automatically resize the annotation textBlock with respect to the length of the text
        /// </summary>
        /// <param name="args">Event argument</param>
        public void AnnotationChanged(ChangeEventArgs<object, AnnotationChangedEventArgs> args)
        {
            // The captured text is committed and the width is fitted before _canChangeText is
            // cleared.
            if (args.NewValue.AnnotationInteractionState == AnnotationInteractionState.TextEditingEnded)
            {
                var annotation = ((DiagramEventArgs)args).Item as TextAnnotationViewModel;
                if (annotation == null)
                {
                    _currentAnnotationText = null;
                    _canChangeText = false;
                    return;
                }

                // Null means no text was captured during this edit, so the annotation keeps its
                // own text.
                if (_currentAnnotationText != null)
                {
                    if (annotation.Text != _currentAnnotationText)
                    {
                        annotation.Text = _currentAnnotationText;
                        // The callback fires only when the committed text differs from the
                        // annotation's text.
                        _onAnnotationChanged?.Invoke();
                    }

                    // Cleared so that text captured in this edit cannot be applied to a later one.
                    _currentAnnotationText = null;
                }

                // Empty or whitespace-only text keeps the current width.
                if (!string.IsNullOrWhiteSpace(annotation.Text))
                {
                    var size = MeasureString(annotation.Text, annotation.FontFamily, annotation.FontStyle, annotation.FontWeight, annotation.FontSize);
                    // The measured width is capped at 250. For example, text measuring 90 gets 90,
                    // and text measuring 400 gets 250.
                    annotation.UnitWidth = size.Width < MaximumEditorWidth ? size.Width : MaximumEditorWidth;
                }
                _canChangeText = false;
            }

            // Editing a connector edits its first annotation, and read-only annotations are not
            // widened.
            if (args.NewValue.AnnotationInteractionState == AnnotationInteractionState.TextEditingStarted)
            {
                _canChangeText = true;
                object item = ((DiagramEventArgs)args).Item;
                if (item is ConnectorViewModel connector)
                {
                    // A null annotation list leaves item null, which makes the type check below
                    // return.
                    item = ((IReadOnlyList<TextAnnotationViewModel>)connector.Annotations)?.FirstOrDefault();
                }
                if (!(item is TextAnnotationViewModel textAnn))
                    return;
                if (!textAnn.ReadOnly)
                    textAnn.UnitWidth = MaximumEditorWidth;
            }
        }

        /// <summary>
        /// To measure the width of the text given
        /// </summary>
        /// <param name="data">Takes the text to measure</param>
        /// <param name="family">Takes the FontFamily</param>
        /// <param name="style">Takes the FontStyle</param>
        /// <param name="fontSize">Takes the FontSize</param>
        /// <returns>Returns Size of the text</returns>
        private Size MeasureString(string data, FontFamily family, FontStyle style, FontWeight weight, double fontSize)
        {
            // No maximum width is set, so only explicit line breaks wrap the text and the width is
            // that of its longest line.
            var formattedText = new FormattedText(
                data,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(family, style, weight, FontStretch.FromOpenTypeStretch(9)),
                fontSize,
                Brushes.Black, new NumberSubstitution(), 1);

            return new Size(formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Text arriving outside an edit is ignored.
        /// </summary>
        public void UpdateAnnotation(string text)
        {
            if (_canChangeText)
            {
                _currentAnnotationText = text;
            }
        }
    }
}
