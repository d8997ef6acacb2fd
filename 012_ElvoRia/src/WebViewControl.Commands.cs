/*
 * Names of the editing commands passed to the MSHTML execCommand and queryCommand calls of
 * WebViewControl, covering formatting, undo history and image insertion.
 */
using System.Windows.Forms;

namespace ElvoRia
{
    partial class WebViewControl
    {
        private static class Commands
        {
            #region Public Fields

            public const string Bold = "Bold";
            public const string Italic = "Italic";
            public const string Undo = "Undo";
            public const string Redo = "Redo";
            public const string InsertImage = "InsertImage";

            #endregion Public Fields
        }
    }
}
