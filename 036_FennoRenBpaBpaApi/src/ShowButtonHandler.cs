/*
 * Shows or hides the progress button, according to bShow.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate void ShowButtonHandler(bool bShow);
}
