// Stand-in for the Windows directory object picker (outside the project: the Active Directory
// "Select Users" dialog the product wraps in Tool.GlobalConfig.Forms.ConnectionProperties.UserPicker).
// Here the user types the account, as the picker's "user entered" location allows: "name",
// "DOMAIN\name" or "name@domain" (the last gives the UPN). Built as its own assembly
// (UserPicker.csproj), which MeltaTor.Shared (043) references.
using System;
using System.Windows.Forms;

namespace Tool.GlobalConfig.Forms.ConnectionProperties.UserPicker
{
    [Flags]
    public enum ObjectTypes
    {
        None = 0,
        Users = 1,
        Groups = 2,
        Computers = 4
    }

    [Flags]
    public enum Locations
    {
        None = 0,
        LocalComputer = 1,
        EnterpriseDomain = 2,
        UserEntered = 4
    }

    public class DirectoryObject
    {
        public DirectoryObject(string name, string upn)
        {
            Name = name;
            Upn = upn;
        }

        public string Name { get; private set; }

        public string Upn { get; private set; }

        /// <summary>Parses what the user typed; null for an empty entry.</summary>
        public static DirectoryObject Parse(string entered)
        {
            entered = (entered ?? string.Empty).Trim();
            if (entered.Length == 0)
            {
                return null;
            }
            int at = entered.IndexOf('@');
            if (at > 0)
            {
                return new DirectoryObject(entered.Substring(0, at), entered);
            }
            int slash = entered.IndexOf('\\');
            return new DirectoryObject(slash >= 0 ? entered.Substring(slash + 1) : entered, string.Empty);
        }
    }

    public class DirectoryObjectPickerDialog : IDisposable
    {
        /// <summary>
        /// These type, location and multi-select settings are stored but never read in this stub,
        /// whereas the Windows picker uses them to limit what can be found and picked.
        /// </summary>
        public ObjectTypes AllowedObjectTypes { get; set; }
        public ObjectTypes DefaultObjectTypes { get; set; }
        public Locations AllowedLocations { get; set; }
        public Locations DefaultLocations { get; set; }
        public bool MultiSelect { get; set; }
        public DirectoryObject SelectedObject { get; private set; }

        /// <summary>
        /// Shows only a text box and parses the typed account, with no directory lookup or name
        /// check, whereas the Windows picker lets the user search the directory and returns the
        /// object it resolved.
        /// </summary>
        public DialogResult ShowDialog()
        {
            using (var form = new Form())
            using (var text = new TextBox())
            using (var ok = new Button())
            using (var cancel = new Button())
            {
                form.Text = "Select User";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new System.Drawing.Size(320, 80);
                text.SetBounds(10, 12, 300, 20);
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(150, 45, 75, 25);
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(235, 45, 75, 25);
                form.Controls.AddRange(new Control[] { text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                DialogResult result = form.ShowDialog();
                SelectedObject = result == DialogResult.OK ? DirectoryObject.Parse(text.Text) : null;
                return SelectedObject == null ? DialogResult.Cancel : result;
            }
        }

        public void Dispose()
        {
        }
    }
}
