/*
 * Defines the attached ActiveContent property, in which BPADiagram keeps whatever is being edited;
 * the static accessors read and write it on any element.
 */
using System.Windows;

namespace BPAClientControl.BPAView.Controls
{
    internal class BPADiagramAttachedCommands
    {
        public static readonly DependencyProperty ActiveContentProperty =
            DependencyProperty.RegisterAttached("ActiveContent", typeof(object), typeof(BPADiagramAttachedCommands));

        public static object GetActiveContent(DependencyObject obj)
        {
            return obj.GetValue(ActiveContentProperty);
        }

        public static void SetActiveContent(DependencyObject obj, object value)
        {
            obj.SetValue(ActiveContentProperty, value);
        }
    }
}
