/*
 * DOM event names that WebViewControl attaches to, and detaches from, the document and its body.
 */
using System.Windows.Forms;

namespace ElvoRia
{
    partial class WebViewControl
    {
        private static class HtmlEvents
        {
            #region Public Fields

            public const string OnSelectionChange = "onselectionchange";
            public const string OnDrop = "ondrop";
            public const string OnBlur = "onblur";
            public const string OnKeyUp = "onkeyup";
            public const string OnKeyPress = "onkeypress";
            public const string OnKeyDown = "onkeydown";
            public const string OnPaste = "onpaste";
            public const string OnInput = "oninput";
            public const string OnDblClick = "ondblclick";
            /// <summary>
            /// Every event in this list is routed to browser_Input, so a keystroke, paste, input or
            /// loss of focus on the body refreshes the editing state through QueryState.
            /// </summary>
            public static string[] ChangeEvents = new[] { OnBlur, OnKeyUp, OnKeyPress, OnKeyDown, OnPaste, OnInput };

            #endregion Public Fields
        }
    }
}
