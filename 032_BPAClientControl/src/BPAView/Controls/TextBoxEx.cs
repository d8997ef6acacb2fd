/*
 * TextBox that, once loaded, caps MaxLength by whether its DataContext is a FolderViewModel or a
 * TaskViewModel, then selects its text.
 */
using BPAClientServices.Model.Workspace;
using System.Windows;
using System.Windows.Controls;
namespace BPAClientControl.BPAView.Controls
{
    public class TextBoxEx : TextBox
    {
        public TextBoxEx()
        {
            Loaded += TextBoxEx_Loaded;
        }

        private void TextBoxEx_Loaded(object sender, RoutedEventArgs e)
        {

            // This is checked only on Loaded; other contexts keep the existing MaxLength.
            if (this.DataContext is FolderViewModel)
                MaxLength = 259;
            else if (this.DataContext is TaskViewModel)
                MaxLength = 254;
            //Selecting text at loading.
            SelectAll();
        }
    }
}
