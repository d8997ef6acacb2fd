/*
 * Holds the message-box callback; by default every message is answered with OK, whatever its text
 * or type.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    public class MsgBoxHandlers : IMessageBoxHandlers
    {
        public MsgBoxHandlers() {
            OnMessageBoxHandler = (a, b) => MessageBoxResult.buttonOK;
        }

        public Func<string, MessageBoxType, MessageBoxResult> OnMessageBoxHandler { get; set; }
    }
}
