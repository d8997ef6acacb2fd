namespace TaskCentre_Installer_Console.Controls
{
    #region using
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    #endregion

    /// <summary>
    /// Panel that draws a solid border in BorderColor, BorderSize pixels wide, either all round or
    /// along the top only.
    /// </summary>
    public class BorderedPanel : Panel
    {
        #region Private Fields
        private IContainer components = null;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/Sets the BorderColor of the Panel
        /// </summary>
        public Color BorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the BorderSize of the Panel
        /// </summary>
        public int BorderSize
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the OnlyTopBorder of the Panel
        /// </summary>
        public bool OnlyTopBorder
        {
            get;
            set;
        } 
        #endregion

        public BorderedPanel()
        {
            InitializeComponent();
            // Double buffering keeps the border from flickering when the panel repaints.
            DoubleBuffered = true;

            SetDefaults();
        }

        private void SetDefaults()
        {
            BorderColor = Color.White;
            // Default is a 2-pixel white border; OnlyTopBorder stays false, so all four sides are
            // drawn.
            BorderSize = 2;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // In top-only mode, the left, right and bottom edges are drawn in BackColor rather
            // than skipped, which paints over whatever the base paint drew along those edges.
            if (OnlyTopBorder)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                                        BackColor, BorderSize, ButtonBorderStyle.Solid, // left
                                        BorderColor, BorderSize, ButtonBorderStyle.Solid, //top
                                        BackColor, BorderSize, ButtonBorderStyle.Solid, //right
                                        BackColor, BorderSize, ButtonBorderStyle.Solid);//bottom
            else ControlPaint.DrawBorder(e.Graphics, ClientRectangle,
                                        BorderColor, BorderSize, ButtonBorderStyle.Solid, //left
                                        BorderColor, BorderSize, ButtonBorderStyle.Solid, //top
                                        BorderColor, BorderSize, ButtonBorderStyle.Solid, //right
                                        BorderColor, BorderSize, ButtonBorderStyle.Solid);//bottom
        }

        #region Protected methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BorderedPanel
            // 
            this.ResumeLayout(false);

        }
        #endregion
    }
}
