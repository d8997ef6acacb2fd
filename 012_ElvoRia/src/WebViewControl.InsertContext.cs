/*
 * Holds a dropped node and the text range it was dropped on until the user picks a table layout
 * from the insert menu.
 */
using DrasaFen;
using System;

namespace ElvoRia
{
    partial class WebViewControl
    {
        private class InsertContext
        {
            #region Public Fields

            public MSHTML.IHTMLTxtRange Range;
            public NodeModel Node;

            #endregion Public Fields
            #region Public Properties

            public bool HasTable => Node.DataSource != null;
            public bool HasChildren => Node.Children.Count > 0;

            #endregion Public Properties
        }
    }
}
