using System.Windows.Forms;

namespace Tool
{
    /// <summary>
    /// Represents a tip text control.
    /// </summary>
    public partial class TipControl : UserControl
    {
        #region Internal Properties

        TipController _controller;
        /// <summary>
        /// Created lazily on first access. The constructor reaches it only after
        /// InitializeComponent, because InitializeImageGroupBox needs imageGroupBox to exist.
        /// </summary>
        internal TipController Controller
        {
            get
            {
                if(_controller == null)
                {
                    _controller = new TipController(this);
                }
                return _controller;
            }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Initializes a new instance of TipControl class. 
        /// </summary>
        public TipControl()
        {
            InitializeComponent();
            // Loads the icon and replaces the designer's placeholder title, so it has to run after
            // InitializeComponent.
            Controller.InitializeImageGroupBox();
        }


        /// <summary>
        /// Gets or Sets the help text.
        /// </summary>
        public string TipText
        {
            get { return this.textLabel.Text; }
            set { textLabel.Text = value; }
        }

        /// <summary>
        /// Gets or sets the tip title.
        /// </summary>
        public string TipTitle
        {
            get { return this.imageGroupBox.Text; }
            // The title is drawn by ImageGroupBox after the icon, so a longer title extends over
            // the frame border.
            set { imageGroupBox.Text = value; }
        }
        #endregion
    }
}
