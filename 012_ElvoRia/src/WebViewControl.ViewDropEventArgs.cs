using DrasaFen;
using System;

namespace ElvoRia
{
    /// <summary>
    /// Information contained in a view-drop event.
    /// </summary>
    public class ViewDropEventArgs : EventArgs
    {
        #region Public Fields

        /// <summary>
        /// Model view identity
        /// </summary>
        public string View;

        #endregion Public Fields

        #region Public Properties

        /// <summary>
        /// Model view that the <see cref="View"/> identifies.
        /// </summary>
        public NodeModel Resolved { get; internal set; }

        #endregion Public Properties
    }
}
