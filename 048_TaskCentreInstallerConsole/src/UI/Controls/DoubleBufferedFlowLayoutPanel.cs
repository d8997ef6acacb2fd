/*
 * A FlowLayoutPanel that paints through an off-screen buffer to reduce flicker.
 */
using System.Windows.Forms;

namespace TaskCentre_Installer_Console.UI.Controls
{
    public class DoubleBufferedFlowLayoutPanel : FlowLayoutPanel
    {
        public DoubleBufferedFlowLayoutPanel()
        {
            DoubleBuffered = true;
        }
    }
}
