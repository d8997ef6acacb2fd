/*
 * TipController loads the light-bulb icon from the assembly's embedded resources into the tip's
 * group box and sets the default caption "<Tip>".
 */
using System.Drawing;

namespace Tool
{
	/// <summary>
	/// Controller for the TipControl.
	/// </summary>
	internal class TipController : ControllerBase
	{
      internal TipControl Control { get; set; }

		public TipController( TipControl control )
		{
         this.Control = control;
		}

      internal void InitializeImageGroupBox()
      {
			Image image = null;
			System.IO.Stream stream = this.GetType().Assembly.GetManifestResourceStream("Tool.Resources.Icons.TipLightBulb.ico");
			// If the resource is absent, Image stays null and the box paints as a normal group
			// box, but the caption is still set.
			if (stream != null)
			{
                image = Image.FromStream(stream);
				Control.imageGroupBox.Image = image;
			}
			Control.imageGroupBox.Text = "<Tip>";
      }
	}
}
