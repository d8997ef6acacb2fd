/*
 * Starts a progress display, given a native window handle and whether its button is shown.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate void InitHandler(IntPtr ulhWnd, bool bButtonDisplayed);
}
