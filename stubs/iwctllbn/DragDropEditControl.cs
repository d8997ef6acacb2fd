// Stand-in for the product's ActiveX drag-drop edit control (iwctllbn): a text box that accepts
// dropped text (variables, formulas) by inserting it at the caret.
using System.Windows.Forms;

namespace iwctllbn
{
    public class DragDropEditControl : TextBox
    {
        public DragDropEditControl()
        {
            AllowDrop = true;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
                e.Effect = DragDropEffects.Copy;
            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string text = e.Data.GetData(DataFormats.Text).ToString();
                int start = SelectionStart;
                Text = Text.Substring(0, start) + text + Text.Substring(start + SelectionLength);
                SelectionStart = start + text.Length;
            }
            base.OnDragDrop(e);
        }
    }
}
