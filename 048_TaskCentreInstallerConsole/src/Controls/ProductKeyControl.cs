/*
 * Six-part product key entry built from text boxes joined by dash labels. nextControlFor both
 * lists the boxes and names the box that gets focus after each one, so it must be filled before
 * the Key getter, typing or paste handlers run. Typing a full part moves focus to the next box,
 * and pasting spreads the whole key across the boxes. Key joins the parts with dashes, and
 * IsKeyValid passes that string to the key validator.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Controls
{
    public partial class ProductKeyControl : UserControl
    {
        const string KEY_DELIMETER = "-";

        /// <summary>
        /// Maps each key box to the box that follows it; its keys also serve as the full list of
        /// boxes for reading, pasting and event wiring.
        /// </summary>
        private Dictionary<Control, Control> nextControlFor = new Dictionary<Control, Control>();

        public ProductKeyControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it stores the text boxes that method
            // creates.
            SetKeyControls();
            SetOEMData();
        }

        private void SetOEMData()
        {
            BackColor = OemData.Instance.BackgroundColor;
        }

        public string Key
        {
            get
            {
                // Appends each box's text and a dash, then trims the last character, so parts
                // "ABCDE", "FGHIJ", "KLMNO", "PQRST", "UVWXY" and "Z" give
                // "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z".
                string key = string.Empty;
                foreach (var keyBox in nextControlFor.Keys)
                {
                    key += keyBox.Text;
                    key += KEY_DELIMETER;
                }
                return key.Substring(0, key.Length - 1);
            }
        }

        public bool IsKeyValid
        {
            get
            {
                TCKeyValidator keyValidator = new TCKeyValidator();
                return keyValidator.Validate(Key);
            }
        }


        private void SetKeyControls()
        {
            nextControlFor.Add(txtKey1, txtKey2);
            nextControlFor.Add(txtKey2, txtKey3);
            nextControlFor.Add(txtKey3, txtKey4);
            nextControlFor.Add(txtKey4, txtKey5);
            nextControlFor.Add(txtKey5, txtKey6);
            //For last Box return same textBox
            nextControlFor.Add(txtKey6, txtKey6);
        }

        private void ProductKeyControl_Load(object sender, EventArgs e)
        {
            foreach (CustomTextBox control in nextControlFor.Keys)
            {
                // Handlers are attached on Load, so they cover only the boxes already registered
                // in nextControlFor.
                control.TextChanged += TextChangedEvent;
                control.TextPasted += TextPastedEvent;
            }
            txtKey1.Focus();
        }

        private void TextChangedEvent(object sender, EventArgs e)
        {
            var txt = sender as TextBox;
            // Advances only when a box other than the last is full and the caret sits after its
            // last character. For example, the fifth character typed into txtKey1 moves focus to
            // txtKey2 and selects that box's text, so further typing replaces it.
            if ((txt != txtKey6)
                && txt.TextLength == txt.MaxLength && CursorAtEnd(txt))
            {
                nextControlFor[txt].Focus();
                (nextControlFor[txt] as TextBox).SelectAll();
            }
        }

        private static bool CursorAtEnd(TextBox keyBox)
        {
            // Compared with MaxLength rather than TextLength, so this counts as "at end" only when
            // the box is also full.
            return keyBox.SelectionStart == keyBox.MaxLength;
        }

        private void TextPastedEvent(object sender, EventArgs e)
        {
            // Dashes are removed first so a key pasted in either dashed or undashed form is split
            // by box lengths alone.
            string text = Clipboard.GetText().Replace(KEY_DELIMETER, string.Empty);
            foreach (TextBox control in nextControlFor.Keys)
            {
                // Each box takes up to its MaxLength and passes the rest on. 26 characters fill
                // five boxes of 5 and the last box of 1. A shorter text stops at the box holding
                // its final part and leaves later boxes unchanged. Characters beyond the last box
                // are dropped.
                if (text.Length <= control.MaxLength)
                {
                    control.Text = text;
                    break;
                }
                else
                {
                    control.Text = text.Substring(0, control.MaxLength);
                    text = text.Substring(control.MaxLength, text.Length - control.MaxLength);
                }
            }
        }
    }
}
