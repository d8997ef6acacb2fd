/*
 * Drives the global connections dialog through its public Show entry on a separate STA thread and
 * checks it against an in-memory list of connections. The list is the only store: the dialog
 * reads, adds, edits and removes entries through the callbacks passed to Show. The test snapshots
 * the list box after each button click. RunOnSta waits for the dialog to become visible, performs
 * the clicks and answers confirmation boxes Yes. Any exception thrown on that thread fails the
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using solbetor;
using solbetor.Forms;
using solbetor.Models;
using Xunit;

namespace solbetor.Tests
{
    public class ConnectionsDialogTests
    {
        [Fact]
        public void DialogListsAddsEditsAndRemovesConnections()
        {
            // The host's connection store, reached only through the dialog's callbacks.
            var store = new List<ConnectionInfo> { new ConnectionInfo("SMTP 1", Guid.NewGuid(), true, false) };
            var seen = new List<string>();
            var shown = false;

            // The translation callback returns component/resource:text, so the expected window
            // title shows which ids and default text the dialog asked for.
            var result = RunOnSta(() => new MultiConnectionGlobalUi().Show(
                (text, component, resource, args) => $"{component}/{resource}:{text}",
                0,
                owner => store.ToList(),
                (owner, c) => store.RemoveAll(x => x.Guid == c.Guid),
                (owner, c) => store[store.FindIndex(x => x.Guid == c.Guid)] = new ConnectionInfo(c.Name + " (edited)", c.Guid, c.Deletable, c.Default),
                owner => store.Add(new ConnectionInfo(new InitialNewConnectionName("SMTP", store).Value, Guid.NewGuid(), true, false)),
                (owner, c, isDefault) => { }),
                form =>
                {
                    shown = true;
                    var list = Field<ListBox>(form, "listConnections");
                    seen.Add(form.Text);
                    seen.Add(string.Join("|", list.Items.Cast<object>()));

                    // Add goes through the add callback, which names the new entry from the
                    // existing list, so with SMTP 1 present the list then shows SMTP 2.
                    Field<Button>(form, "btnAdd").PerformClick();
                    seen.Add(string.Join("|", list.Items.Cast<object>()));

                    // Index 1 is the added entry. The edit callback appends " (edited)", and the
                    // dialog is expected to keep that entry selected after refreshing.
                    list.SelectedIndex = 1;
                    Field<Button>(form, "btnEdit").PerformClick();
                    seen.Add(string.Join("|", list.Items.Cast<object>()) + " selected=" + list.SelectedItem);

                    list.SelectedIndex = 0;
                    // Remove opens a confirmation box, which RunOnSta's idle handler answers Yes,
                    // so SMTP 1 leaves both the list box and the store.
                    Field<Button>(form, "btnRemove").PerformClick();
                    seen.Add(string.Join("|", list.Items.Cast<object>()));

                    Field<Button>(form, "btnClose").PerformClick();
                });

            Assert.True(shown);
            Assert.False(result);
            Assert.Equal(new[]
            {
                "19/149:<Send Message(SMTP) - Global Configuration>",
                "SMTP 1",
                "SMTP 1|SMTP 2",
                "SMTP 1|SMTP 2 (edited) selected=SMTP 2 (edited)",
                "SMTP 2 (edited)",
            }, seen);
            Assert.Equal("SMTP 2 (edited)", store.Single().Name);
        }

        /// <summary>
        /// Reads a private instance field of the form by name, which gives the test the form's
        /// controls even though they are not public.
        /// </summary>
        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        // Shows the dialog on an STA thread; once it is up, 'use' works it as a user would and any
        // confirmation box is answered Yes.
        private static bool RunOnSta(Func<bool> show, Action<ConnectionsForm> use)
        {
            bool result = false;
            Exception error = null;
            var thread = new Thread(() =>
            {
                var started = false;
                EventHandler idle = (s, e) =>
                {
                    // This check runs on every idle pass, before the once-only start, so each
                    // confirmation box that opens is closed with Yes. Assigning DialogResult ends
                    // a modal box's loop.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        box.DialogResult = DialogResult.Yes;
                        return;
                    }
                    var form = Application.OpenForms.OfType<ConnectionsForm>().FirstOrDefault();
                    // The started flag makes use run only once, on the first idle pass where the
                    // dialog is visible.
                    if (started || form == null || !form.Visible) return;
                    started = true;
                    // An exception inside use closes the dialog so Show returns and the thread
                    // ends. The exception is then rethrown on the test thread.
                    try { use(form); } catch (Exception ex) { error = ex; form.Close(); }
                };
                Application.Idle += idle;
                try { result = show(); } catch (Exception ex) { error = ex; }
                Application.Idle -= idle;
            });
            // WinForms dialogs need a single-threaded apartment, and the test's own thread may not
            // have one.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A dialog left open would block Join forever, so the 60-second limit turns that into
            // a failed assertion.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "dialog did not close");
            if (error != null) throw new Xunit.Sdk.XunitException(error.ToString());
            return result;
        }
    }
}
