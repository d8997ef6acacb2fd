/*
 * Attached MaxLength property that limits typing in an editable ComboBox. Setting it on a ComboBox
 * adds a Loaded handler that finds the template's PART_EditableTextBox and copies the value onto
 * that TextBox's MaxLength.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Controls
{
    public class EditableComboBox
    {
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.RegisterAttached("MaxLength", typeof(int), typeof(EditableComboBox),
                new UIPropertyMetadata(OnMaxLengthChanged));

        public static int GetMaxLength(DependencyObject obj)
        {
            return (int)obj.GetValue(MaxLengthProperty);
        }

        public static void SetMaxLength(DependencyObject obj, int value)
        {
            obj.SetValue(MaxLengthProperty, value);
        }

        private static void OnMaxLengthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Targets that are not a ComboBox are ignored, so the property has no effect on them.
            var box = obj as ComboBox;
            if (box == null)
                return;

            box.Loaded += (s, e) =>
            {
                // FindChild searches depth-first and compares types exactly, so only a plain
                // TextBox named PART_EditableTextBox matches, not a subclass.
                var tb =
                    UiChildFinder.FindChild(box, "PART_EditableTextBox", typeof(TextBox));
                if (tb == null)
                    return;
                tb.SetValue(TextBox.MaxLengthProperty, args.NewValue);
            };
        }
    }
}
