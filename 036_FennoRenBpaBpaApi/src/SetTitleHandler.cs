/*
 * Passes a new title for the progress display.
 */
using System.Diagnostics.CodeAnalysis;

namespace FennoRen.Bpa.BpaApi
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate void SetTitleHandler(string bstrTitle);
}
