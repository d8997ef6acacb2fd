/*
 * Shows the connections form modally, owned by a window given only as a raw handle, passes the
 * translator and connection callbacks straight to the form, and reports whether the form closed
 * with OK.
 */
using System.Windows.Forms;

namespace solbetor
{
    public class MultiConnectionGlobalUi
    {

        public bool Show(
            TranslateDelegate tranlsate, long ownerHwnd,
            Models.GetAllConnectionsDelegate getAllConnections,
            Models.RemoveConnectionDelegate removeConnection,
            Models.EditConnectionDelegate editConnection,
            Models.AddConnectionDelegate addConnection,
            Models.SetDefaultConnectionDelegate setDefaultConnection
        )
        {
            Forms.ConnectionsForm form = new Forms.ConnectionsForm(
                tranlsate, getAllConnections, removeConnection, editConnection, addConnection, setDefaultConnection);

            // ShowDialog needs an IWin32Window, so the numeric handle is wrapped to make a window
            // outside WinForms the dialog's owner.
            var owner = new OwnerWindowFromHwnd(ownerHwnd);

            // Any other result, such as Cancel, returns false.
            if (form.ShowDialog(owner) == DialogResult.OK)
            {
                return true;
            }
            return false;
        }

        sealed class OwnerWindowFromHwnd : IWin32Window
        {
            public OwnerWindowFromHwnd(long ownerHwnd)
            {
                Handle = new System.IntPtr(ownerHwnd);
            }

            public System.IntPtr Handle { get; private set; }
        }
    }
}
