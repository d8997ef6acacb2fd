/*
 * ImageGroupBox is a group box that, when an Image is set, paints its own frame, puts the image at
 * the top left and draws the caption after it; with no image it paints as a normal group box.
 * TipControl fills itself with one such box holding a label: TipText maps to the label and
 * TipTitle to the box caption. Its TipController is created on first use, which the constructor
 * triggers, and loads the icon and sets the default caption.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Tool
{
	internal class ImageGroupBox : GroupBox
   {
      private const int DEFAULT_ALLIGMENT = 5;
      private const int MINIMUM_TEXT_SIZE = 1;
      private const int DEFAULT_IMAGE_ALLIGN = 5;

      public Image Image { get; set; }

      protected override void OnPaint(PaintEventArgs e)
      {
         // Both custom steps need Image for their sizes, so the custom drawing is used only when
         // an image is present.
         if (this.Image != null) 
         {
            this.DrawGroupBox(e.Graphics);
            this.DrawIcon(e.Graphics);
         }
         else
            base.OnPaint(e);
      }

      private void DrawGroupBox(Graphics graphics)
      {
         System.Drawing.Rectangle rectangle;
         // The frame starts 5 pixels below the top of the client area and is 5 pixels shorter,
         // leaving the top band for the image and the caption drawn at y = 0.
         rectangle = new System.Drawing.Rectangle(this.ClientRectangle.X,
                                                this.ClientRectangle.Y + DEFAULT_ALLIGMENT,
                                                this.ClientRectangle.Width,
                                                this.ClientRectangle.Height - DEFAULT_ALLIGMENT);
         System.Windows.Forms.GroupBoxRenderer.DrawGroupBox(graphics, rectangle, this.Enabled ? System.Windows.Forms.VisualStyles.GroupBoxState.Normal : System.Windows.Forms.VisualStyles.GroupBoxState.Disabled);

         // Example: X 0 and a 16-pixel-wide image put the caption at 0 + 5 + 16 = 21; text
         // measured 40 wide gives an end of 21 + 40 + 1 = 62.
         int startPosition = rectangle.X + DEFAULT_IMAGE_ALLIGN + this.Image.Width;
         int measureStringWidth = (int)graphics.MeasureString(this.Text, this.Font).Width;
         // Clamped to at least 1, so empty text still yields a gap at least one pixel wide.
         measureStringWidth = measureStringWidth < MINIMUM_TEXT_SIZE ? MINIMUM_TEXT_SIZE : measureStringWidth;
         int endPosition = startPosition + measureStringWidth + MINIMUM_TEXT_SIZE;
         // Two one-pixel lines at Y and Y + 1 in the parent's back colour paint over the frame's
         // top edge behind the caption.
         using (Brush brush = new SolidBrush(Parent.BackColor)) 
         {
            Pen pen = new Pen(brush);
            graphics.DrawLine(pen, startPosition, rectangle.Y, endPosition, rectangle.Y);
            graphics.DrawLine(pen, startPosition, rectangle.Y + MINIMUM_TEXT_SIZE, endPosition, rectangle.Y + MINIMUM_TEXT_SIZE);
         }
         using (SolidBrush b = new SolidBrush(ForeColor)) 
         {
            // y = 0 ... the control is well hieghted
            graphics.DrawString(Text, Font, b, startPosition, 0);
         }
      }

      private void DrawIcon(Graphics graphics)
      {
         // The image sits at x = 5, y = 0 at its own size, the same 5-pixel offset that places the
         // caption just after it.
         Rectangle rectangle = new Rectangle(5, 0, this.Image.Width, this.Image.Height);
         graphics.DrawImage(Image, rectangle);
      }
   }

   public class TipControl : UserControl
   {
      private TipController _controller;
      private System.ComponentModel.IContainer components;

      public string TipText
      {
         get { return textLabel.Text; }
         set { textLabel.Text = value; }
      }

      public string TipTitle
      {
         // Controller.Control is this same control, so this reads and writes imageGroupBox.Text.
         get { return Controller.Control.imageGroupBox.Text; }
         set { Controller.Control.imageGroupBox.Text = value; }
      }

      internal TipController Controller 
      {
         get
         {
            // Created on first access and kept, so every later call shares one controller.
            if ( _controller == null )
            {
               _controller = new TipController(this);
            }
            return _controller;
         }
      }

      public TipControl()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();
         // Must come after InitializeComponent because it uses imageGroupBox, and it replaces the
         // designer caption.
         Controller.InitializeImageGroupBox();
      }

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if (disposing)
         {
            if (components != null) 
            {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
      }

      #region Auto generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.imageGroupBox = new Tool.ImageGroupBox();
         this.textLabel = new System.Windows.Forms.Label();
         this.imageGroupBox.SuspendLayout();
         this.SuspendLayout();
         // 
         // imageGroupBox
         // 
         this.imageGroupBox.BackColor = SystemColors.Control;
         this.imageGroupBox.Controls.Add(this.textLabel);
         this.imageGroupBox.Dock = DockStyle.Fill;
         this.imageGroupBox.Image = null;
         this.imageGroupBox.Location = new System.Drawing.Point(0, 0);
         this.imageGroupBox.Name = "imageGroupBox";
         this.imageGroupBox.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
         this.imageGroupBox.Size = new System.Drawing.Size(177, 35);
         this.imageGroupBox.TabIndex = 0;
         this.imageGroupBox.TabStop = false;
         this.imageGroupBox.Text = "imageGroupBox1";
         // 
         // textLabel
         // 
         this.textLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.textLabel.AutoEllipsis = true;
         this.textLabel.BackColor = System.Drawing.SystemColors.Control;
         this.textLabel.Location = new System.Drawing.Point(7, 14);
         this.textLabel.Name = "textLabel";
         this.textLabel.Size = new System.Drawing.Size(164, 13);
         this.textLabel.TabIndex = 0;
         this.textLabel.Text = "Default tip text";
         // 
         // TipControl
         // 
         this.BackColor = System.Drawing.SystemColors.Control;
         this.Controls.Add(this.imageGroupBox);
         this.Name = "TipControl";
         this.Size = new System.Drawing.Size(177, 35);
         this.imageGroupBox.ResumeLayout(false);
         this.ResumeLayout(false);
      }
      internal ImageGroupBox imageGroupBox;
      internal Label textLabel;
      #endregion
   }
}
