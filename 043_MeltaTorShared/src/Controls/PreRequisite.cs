/*
 * Draws one check row and stacks such rows on a page. Each property setter of PreRequisite stores
 * its value and calls UpdateView, which rebuilds the label texts, the visibilities, the state icon
 * and the layout. PreRequisites asks each row for GetRowHeight at its own width and places the
 * rows one under another. GetRowHeight and layoutRow use the same margins and text widths, so a
 * change to one has to be made in the other too. The two enums decide when the description shows
 * and which icon a failing check gets.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Enums;

namespace MeltaTor.Shared.Controls
{
    /// <summary>
    /// Only Description mode can hide the description: UpdateView always shows it in MultiLine and
    /// ErrorAndAlternative modes, and in Description mode only while Warning is set.
    /// </summary>
    public enum ContentModePreReq
    {
        /// <summary>Name in bold with the description below it.</summary>
        MultiLine,
        /// <summary>Name and description, the description shown only while the check fails.</summary>
        Description,
        /// <summary>Name while the check fails; the action switches to its alternative caption.</summary>
        ErrorAndAlternative
    }

    /// <summary>
    /// Read only through StateIconName. TikOK has no case of its own there and falls to the
    /// default, so a failing TikOK row shows Warning.
    /// </summary>
    public enum PreReqIconType
    {
        /// <summary>Warning or stop sign while failing (IconTypeStop picks stop), tick when met.</summary>
        WarningOrStop,
        /// <summary>Tick when met, warning when failing.</summary>
        TikOK,
        /// <summary>Tick when met, stop when failing.</summary>
        Pass,
        /// <summary>Error sign when failing, tick when met.</summary>
        IconError
    }

    /// <summary>
    /// One row of a prerequisites page: a state icon, the check's name and description, and an
    /// action button (install/uninstall...) raising ActionClickedEvent. Every paired property
    /// (Warning/NotWarning, Active/NotActive, ActionVisible/ActionNotVisible) sets one value.
    /// </summary>
    public class PreRequisite : UserControl
    {
        /// <summary>
        /// The four child controls are created once. After that, UpdateView and layoutRow only
        /// refill and reposition them.
        /// </summary>
        private readonly PictureBox _icon = new PictureBox();
        private readonly Label _name = new Label();
        private readonly Label _desc = new Label();
        private readonly Button _action = new Button();

        private bool _warning;
        /// <summary>
        /// Rows start active, so a new row shows its action as soon as ActionVisible is set.
        /// </summary>
        private bool _active = true;
        private bool _actionVisible;
        private bool _alternativeActionView;
        private bool _iconTypeStop;
        private string _preName;
        private string _preDesc;
        private string _actionCaption;
        private string _alternativeActionCaption;
        private PreReqIconType _iconType = PreReqIconType.WarningOrStop;
        private ContentModePreReq _contentMode = ContentModePreReq.MultiLine;
        private ActionButtonImagesEnum _actionImage = ActionButtonImagesEnum.None;

        public PreRequisite()
        {
            BackColor = Color.White;
            _icon.Size = new Size(24, 24);
            _icon.Location = new Point(6, 6);
            // The bold name font is built from Font as it stands at construction.
            _name.Font = new Font(Font, FontStyle.Bold);
            _name.AutoSize = false;
            _desc.AutoSize = false;
            _action.AutoSize = true;
            // A click goes through OnActionClicked, which a derived row can override.
            _action.Click += (s, e) => OnActionClicked();
            Controls.Add(_icon);
            Controls.Add(_name);
            Controls.Add(_desc);
            Controls.Add(_action);
            // Runs once so that a new row already shows the defaults: empty texts, the OK icon, a
            // visible description (MultiLine) and no action button.
            UpdateView();
        }

        /// <summary>
        /// The event carries no sender and no arguments, so one handler shared by several rows
        /// can't tell which row was clicked.
        /// </summary>
        public event Proc ActionClickedEvent;

        [DefaultValue(null)]
        public string PreName
        {
            get { return _preName; }
            // Every setter calls UpdateView at once, so setting several properties in a row
            // redraws the icon and redoes the layout each time.
            set { _preName = value; UpdateView(); }
        }

        [DefaultValue(null)]
        public string PreDesc
        {
            get { return _preDesc; }
            set { _preDesc = value; UpdateView(); }
        }

        /// <summary>True while the prerequisite is not met.</summary>
        public bool Warning
        {
            get { return _warning; }
            set { _warning = value; UpdateView(); }
        }

        public bool NotWarning
        {
            get { return !_warning; }
            set { Warning = !value; }
        }

        /// <summary>False greys the row out and hides its action.</summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; UpdateView(); }
        }

        public bool NotActive
        {
            get { return !_active; }
            set { Active = !value; }
        }

        public bool ActionVisible
        {
            get { return _actionVisible; }
            set { _actionVisible = value; UpdateView(); }
        }

        public bool ActionNotVisible
        {
            get { return !_actionVisible; }
            set { ActionVisible = !value; }
        }

        public string ActionCaption
        {
            get { return _actionCaption; }
            set { _actionCaption = value; UpdateView(); }
        }

        public string AlternativeActionCaption
        {
            get { return _alternativeActionCaption; }
            set { _alternativeActionCaption = value; UpdateView(); }
        }

        /// <summary>True shows the alternative action (for example Uninstall) instead of the action.</summary>
        public bool AlternativeActionView
        {
            get { return _alternativeActionView; }
            set { _alternativeActionView = value; UpdateView(); }
        }

        public PreReqIconType IconType
        {
            get { return _iconType; }
            set { _iconType = value; UpdateView(); }
        }

        /// <summary>With WarningOrStop: a failing check shows a stop sign rather than a warning.</summary>
        public bool IconTypeStop
        {
            get { return _iconTypeStop; }
            set { _iconTypeStop = value; UpdateView(); }
        }

        public ContentModePreReq ContentMode
        {
            get { return _contentMode; }
            set { _contentMode = value; UpdateView(); }
        }

        public ActionButtonImagesEnum ActionImage
        {
            get { return _actionImage; }
            set { _actionImage = value; UpdateView(); }
        }

        /// <summary>The container this row belongs to.</summary>
        [DefaultValue(null)]
        public PreRequisites PreRequisites { get; set; }

        /// <summary>The action button is shown only for an active row whose action is visible.</summary>
        public bool IsActionShown
        {
            get { return _active && _actionVisible; }
        }

        public string ShownActionCaption
        {
            // If AlternativeActionView is set but there is no alternative caption, this is null
            // and UpdateView shows an empty button text.
            get { return _alternativeActionView ? _alternativeActionCaption : _actionCaption; }
        }

        /// <summary>The icon the row shows for its current state.</summary>
        public string StateIconName
        {
            get
            {
                // A met check shows OK whatever IconType and IconTypeStop say.
                if (!_warning)
                {
                    return "OK";
                }
                switch (_iconType)
                {
                    case PreReqIconType.WarningOrStop:
                        // Example: with Warning true and WarningOrStop, IconTypeStop true gives
                        // Stop and IconTypeStop false gives Warning.
                        return _iconTypeStop ? "Stop" : "Warning";
                    case PreReqIconType.Pass:
                        return "Stop";
                    case PreReqIconType.IconError:
                        return "Error";
                    default:
                        return "Warning";
                }
            }
        }

        /// <summary>Brings the labels, icon and button in line with the properties.</summary>
        public void UpdateView()
        {
            // Null texts become empty strings, so the labels never hold null.
            _name.Text = _preName ?? string.Empty;
            _desc.Text = _preDesc ?? string.Empty;
            // Example: in ContentMode Description, Warning false hides the description and Warning
            // true shows it.
            _desc.Visible = _contentMode == ContentModePreReq.MultiLine || _warning || _contentMode == ContentModePreReq.ErrorAndAlternative;
            _action.Text = ShownActionCaption ?? string.Empty;
            _action.Visible = IsActionShown;
            // An inactive row greys both labels, but its icon still follows Warning.
            _name.Enabled = _desc.Enabled = _active;
            // A new 24x24 bitmap is drawn for the state on every update.
            _icon.Image = drawIcon(StateIconName);
            // Layout runs after the visibilities are set, because layoutRow skips the parts that
            // are hidden.
            layoutRow();
        }

        protected virtual void OnActionClicked()
        {
            if (ActionClickedEvent != null)
            {
                ActionClickedEvent();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Wraps the texts again when the container changes the row's width.
            layoutRow();
        }

        /// <summary>Height the row needs at the given width.</summary>
        public int GetRowHeight(int width)
        {
            // 48 is the 40 pixel text indent plus 8 pixels on the right, and the text width never
            // drops below 40. Example: width 300 gives 252.
            int textWidth = Math.Max(40, width - 48);
            int nameHeight = TextRenderer.MeasureText(_name.Text, _name.Font, new Size(textWidth, 0), TextFormatFlags.WordBreak).Height;
            int descHeight = _desc.Visible ? TextRenderer.MeasureText(_desc.Text, _desc.Font, new Size(textWidth, 0), TextFormatFlags.WordBreak).Height : 0;
            int actionHeight = _action.Visible ? _action.PreferredSize.Height + 6 : 0;
            // Example: a name 13 high, a description 26 high and a button 23 high give
            // 8+13+4+26+29+8 = 88. No row is lower than 36, which fits the 24 pixel icon placed at
            // y 6. PreRequisites uses this value as the row's height, so it must match layoutRow.
            return Math.Max(36, 8 + nameHeight + 4 + descHeight + actionHeight + 8);
        }

        private void layoutRow()
        {
            // Same width rule as GetRowHeight, here applied to the row's real client width.
            int textWidth = Math.Max(40, ClientSize.Width - 48);
            int nameHeight = TextRenderer.MeasureText(_name.Text, _name.Font, new Size(textWidth, 0), TextFormatFlags.WordBreak).Height;
            _name.SetBounds(40, 8, textWidth, nameHeight);
            // Each part starts 4 pixels below the bottom of the part above it.
            int y = _name.Bottom + 4;
            if (_desc.Visible)
            {
                int descHeight = TextRenderer.MeasureText(_desc.Text, _desc.Font, new Size(textWidth, 0), TextFormatFlags.WordBreak).Height;
                _desc.SetBounds(40, y, textWidth, descHeight);
                y = _desc.Bottom + 4;
            }
            if (_action.Visible)
            {
                // The button keeps its AutoSize width; only its position is set.
                _action.Location = new Point(40, y);
            }
        }

        private static Bitmap drawIcon(string state)
        {
            var bitmap = new Bitmap(24, 24);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Only OK and Warning have colours of their own. Stop, Error and any other name
                // get red with a cross, so Pass and IconError rows look the same when failing.
                Color color = state == "OK" ? Color.ForestGreen : state == "Warning" ? Color.Orange : Color.Firebrick;
                using (var brush = new SolidBrush(color))
                {
                    g.FillEllipse(brush, 1, 1, 22, 22);
                }
                string glyph = state == "OK" ? "\u2713" : state == "Warning" ? "!" : "\u00D7";
                TextRenderer.DrawText(g, glyph, new Font(FontFamily.GenericSansSerif, 10F, FontStyle.Bold), new Rectangle(0, 0, 24, 24), Color.White,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            return bitmap;
        }
    }

    /// <summary>
    /// Container of a page's prerequisite rows: shows PreReqs stacked top down at full width.
    /// </summary>
    public class PreRequisites : Panel
    {
        /// <summary>
        /// Starts empty so that OnLayout can run before PreReqs is ever set.
        /// </summary>
        private PreRequisite[] _preReqs = new PreRequisite[0];

        public PreRequisites()
        {
            AutoScroll = true;
            BackColor = Color.White;
        }

        public PreRequisite[] PreReqs
        {
            get { return _preReqs; }
            set
            {
                // Null is stored as an empty array. The setter does not add the rows to Controls;
                // it only sets the order used for positioning them.
                _preReqs = value ?? new PreRequisite[0];
                // Runs OnLayout at once so the new rows get placed.
                PerformLayout();
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // AutoScrollPosition.Y is zero or negative, so starting there keeps the rows in the
            // right place when the panel is scrolled.
            int y = AutoScrollPosition.Y;
            int width = ClientSize.Width;
            foreach (PreRequisite preReq in _preReqs)
            {
                // && binds tighter than ||, so a row is skipped when it is null, or when it is
                // hidden and already has a handle. A row without a handle is placed even if
                // Visible reads false.
                if (preReq == null || !preReq.Visible && preReq.IsHandleCreated)
                {
                    continue;
                }
                // Each row gets the full client width and the height it reports for that width,
                // and the rows follow each other with no gaps.
                int height = preReq.GetRowHeight(width);
                preReq.SetBounds(0, y, width, height);
                y += height;
            }
        }
    }
}
