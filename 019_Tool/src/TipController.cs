using System.IO;
using System.Drawing;

namespace Tool
{
    /// <summary>
    /// The tip controller class.
    /// </summary>
    internal class TipController
    {
        internal TipControl Control
        {
            get;
            set;
        }

        public TipController(TipControl control)
        {
            Control = control;
        }

        /// <summary>
        /// Initializes the tip control by reading the resource files
        /// that will be used in the GUI. And putting an Image in TipControl.imageGroupBox
        /// </summary>
        internal void InitializeImageGroupBox()
        {
            // If the icon resource is not found, Image stays null and the group box paints as a
            // plain GroupBox. The title is set in both cases.
            Image image = null;
            Stream lbImageStream = GetType().Assembly.GetManifestResourceStream("Tool.Resources.Icons.TipLightBulb.ico");
            if (lbImageStream != null)
            {
                image = Image.FromStream(lbImageStream);
                Control.imageGroupBox.Image = image;
            }           
            Control.imageGroupBox.Text = "<Tip:>";
            
        }
    }
}
