using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Controls
{
    /// <summary>
    /// Items control that also carries a Header string for its template to show.
    /// </summary>
    public class ToolBarPanel : ItemsControl
    {
        // Using a DependencyProperty as the backing store for Header.  This enables animation, styling, binding, etc...
        public static DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(ToolBarPanel));

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }
}
