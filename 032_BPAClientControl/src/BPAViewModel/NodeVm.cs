/*
 * Diagram node view model whose ToolIconBig returns its content's icon; the content must be a
 * ToolModuleBase, or the cast throws.
 */
using System.Windows;
using BPAClientServices;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using Syncfusion.UI.Xaml.Diagram;

namespace BPAClientControl.BPAViewModel
{
    public class NodeVm : NodeViewModel
    {
        public NodeVm(Rect bounds, object content) : base(bounds, content)
        {
        }

        public object ToolIconBig
        {
            get
            {
                var tc = (ToolModuleBase)Content;
                return tc.ToolIcon;
            }
        }
    }
}
